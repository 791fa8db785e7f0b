using System.IO;
using Client.Common;
using Client.GameMain;
using Client.UI;
using Config;
using Game;
using Xunit;

[Collection("game")]
public class StartTests
{
    [Fact]
    public void StartLoadsTablesAndConfigAndEntersLogin() => Fresh.Run(() =>
    {
        Play.Start();
        Assert.Equal(EnumGameState.EGS_LOGIN, GameStateManager.singleton.EGameState);
        Assert.True(DlgLogin.singleton.IsVisible());
        Assert.Equal(4, DataPlaneManager.Instance.Count);
        Assert.NotNull(DataItemManager.Instance.GetDataById((int)DataItem.DataItem_ID.SUPERLASER));
        Assert.Equal(6, DataRankManager.Instance.Count);
        Assert.Equal(6u, ConfigManager.singleton.GetTotalCount());
        Assert.Equal(1f, ConfigManager.singleton.MyConfigData.ScreenRatio);
        Assert.Contains("DataPlane rows:4", File.ReadAllText(Path.Combine(Play.DataPath, "log/game.log")));
    });
}
