/*
 * Covers start-up and the login screens. Loading tables and config enters the login state, and a
 * broken table is logged without stopping the start. The first login stores the name, the
 * returning login locks planes by level, and the guide pauses the first battle. Sound muting
 * survives a restart, and quit saves the options, clears the UI and closes the log. Each test runs
 * in a fresh copy of the game. Play.Start picks the first login or the returning one depending on
 * whether a saved exp is given.
 */
using System.IO;
using System.Xml;
using Client.Common;
using Client.GameMain;
using Client.Plane;
using Client.UI;
using Config;
using Game;
using norleTia;
using norleTia.Audio;
using UnityEngine;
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
        // The config manager counts 6 entries, and the default screen ratio is 1.
        Assert.Equal(6u, ConfigManager.singleton.GetTotalCount());
        Assert.Equal(1f, ConfigManager.singleton.MyConfigData.ScreenRatio);
        // Start-up logs each table's row count.
        Assert.Contains("DataPlane rows:4", File.ReadAllText(Path.Combine(Play.DataPath, "log/game.log")));
    });

    [Fact]
    public void AMalformedTableIsLoggedAndTheStartGoesOn() => Fresh.Run(() =>
    {
        // Builds a private copy of the assets so the shipped config is left untouched. Resources
        // is linked rather than copied.
        string assets = Path.Combine(Path.GetTempPath(), "planes-assets-" + System.Guid.NewGuid().ToString("N"));
        string config = Path.Combine(assets, "StreamingAssets/config");
        Directory.CreateDirectory(config);
        foreach (string file in Directory.GetFiles(Path.Combine(Play.SrcPath(), "StreamingAssets/config")))
        {
            File.Copy(file, Path.Combine(config, Path.GetFileName(file)));
        }
        File.WriteAllText(Path.Combine(config, "DataRank.txt"), "2\n1\t5\n2\tmany\n");
        File.Delete(Path.Combine(config, "DataItem.txt"));
        Directory.CreateSymbolicLink(Path.Combine(assets, "Resources"), Path.Combine(Play.SrcPath(), "Resources"));
        // This calls Program.Start directly, so Play.DataPath is not set; the log is read from the
        // data folder under the temporary assets instead.
        Program.Start(assets, Path.Combine(assets, "data"));
        Assert.Equal(EnumGameState.EGS_LOGIN, GameStateManager.singleton.EGameState);
        Assert.Equal(4, DataPlaneManager.Instance.Count);
        Assert.Equal(0, DataRankManager.Instance.Count);
        Assert.Equal(0, DataItemManager.Instance.Count);
        string log = File.ReadAllText(Path.Combine(assets, "data/log/game.log"));
        Assert.Contains("config/DataRank.txt: line 3: not an integer: many", log);
        Assert.Contains("DataItem.txt", log);
    });

    [Fact]
    public void FirstLoginPlayStoresNameAndDefaultPlaneAndStartsBattle() => Fresh.Run(() =>
    {
        Play.Start();
        string name = DlgLogin.singleton.uiBehaviour.m_Input_Name.GetText();
        Assert.False(string.IsNullOrEmpty(name));
        // The backspace after the typed x removes it, so the name becomes the prefilled one plus
        // Kestrel.
        Play.Do("tap DlgLogin/Input_Name", "type Kestrelx\\b", "tap DlgLogin/Button_Play");
        name += "Kestrel";
        Assert.Equal(EnumGameState.EGS_GAMEMAIN, GameStateManager.singleton.EGameState);
        Assert.False(DlgLogin.singleton.IsVisible());
        Assert.Equal(name, Play.Player.Name);
        // A first login plays the default plane, type 1.
        Assert.Equal(1, PlaneRole.singleton.PlaneBase.TypeId);
        XmlDocument saved = new XmlDocument();
        saved.Load(Path.Combine(Play.DataPath, "config/user/useroptionscfg.xml"));
        Assert.Equal(name, saved.SelectSingleNode("root/element[@id='userid']/@value").Value);
    });

    [Fact]
    public void SoundCheckboxMutesAndSurvivesRestart() => Fresh.Run(() =>
    {
        Play.Start();
        Play.Do("tap DlgLogin/Anchor_TopRight/Checkbox_Sound");
        Assert.True(AudioManager.singleton.IsMuted);
        // Muting also silences the warning music source, not just the manager flag.
        Assert.True(AudioManager.singleton.WarnMusicAudio.mute);
        Play.Do("quit");
        // Quit writes the options, so a new start reads MuteSound as set.
        Assert.True(Play.Saved().MuteSound);
    });

    [Fact]
    public void ReturningLoginShowsLevelLockedPlanesAndPlaysChosenOne() => Fresh.Run(() =>
    {
        Play.Start(nSavedExp: 17);
        Assert.True(DlgLoginSecond.singleton.IsVisible());
        DlgLoginSecondBehaviour ui = DlgLoginSecond.singleton.uiBehaviour;
        // 17 exp is level 3 with 2 of 20 into it.
        Assert.Equal("3", ((Client.UI.XUILabel)ui.m_Label_Level).text);
        // The progress bar shows 2 / 20 = 0.1.
        Assert.Equal(0.1f, ui.m_ProgressBar_Exp.value, 3);
        // Entry 1 is within level 3 and shows its name. Entry 2 needs a share. Entry 3 needs level
        // 5, shown in red.
        Assert.Equal("Hornet", ((Client.UI.XUILabel)ui.m_List_Planes.GetItemByIndex(1).GetUIObject("Label_Level")).text);
        Assert.Equal("Share to unlock!", ((Client.UI.XUILabel)ui.m_List_Planes.GetItemByIndex(2).GetUIObject("Label_Level")).text);
        Assert.Equal("Lv.[ff0000]5", ((Client.UI.XUILabel)ui.m_List_Planes.GetItemByIndex(3).GetUIObject("Label_Level")).text);

        Play.Do("tap DlgLoginSecond/List_Planes/Item3");
        Assert.False(ui.m_Button_Play.IsVisible());
        // A level-locked plane offers neither Play nor Unlock.
        Assert.False(ui.m_Button_Unlock.IsVisible());
        Play.Do("tap DlgLoginSecond/List_Planes/Item2");
        Assert.True(ui.m_Button_Unlock.IsVisible());
        Play.Do("tap DlgLoginSecond/Button_Unlock", "wait 0.1");
        // Unlocking by share enables plane 3 and brings back the Play button.
        Assert.True(PlaneRole.singleton.IsCanUsePlane(3));
        Assert.True(ui.m_Button_Play.IsVisible());
        Play.Do("tap DlgLoginSecond/Anchor_BottomRight/Button_GameStore", "tap DlgLoginSecond/Anchor_BottomRight/Button_Share");
        string log = File.ReadAllText(Path.Combine(Play.DataPath, "log/game.log"));
        Assert.Contains("leaderboard UI requested", log);
        Assert.Contains("share list", log);
        Play.Do("tap DlgLoginSecond/Button_Play");
        Assert.Equal(3, PlaneRole.singleton.PlaneBase.TypeId);
        // The name comes from the saved options, not from the login input.
        Assert.Equal("Tester", PlaneRole.singleton.Name);
        Assert.True(DlgBattleInfo.singleton.IsVisible());
    });

    [Fact]
    public void GuidePausesTheFirstBattleUntilTwoTaps() => Fresh.Run(() =>
    {
        Play.Start();
        Play.Do("tap DlgLogin/Button_Play", "wait 1");
        Assert.True(DlgGuide.singleton.IsVisible());
        // The guide freezes time and keeps AI planes from spawning, so only the player's plane
        // exists.
        Assert.Equal(0f, Time.timeScale);
        Assert.Single(PlaneManager.singleton.ListAllPlane);
        Play.Do("tap DlgGuide/Click", "wait 2.2");
        // After one tap the guide is on its second step and the game is still paused.
        Assert.Equal(1, DlgGuide.singleton.uiBehaviour.m_index);
        Assert.Equal(0f, Time.timeScale);
        Play.Do("tap DlgGuide/Click", "wait 2");
        // The second tap ends the guide: the battle info shows and AI planes join.
        Assert.False(DlgGuide.singleton.IsVisible());
        Assert.True(DlgBattleInfo.singleton.IsVisible());
        Assert.True(PlaneManager.singleton.ListAllPlane.Count > 1);
    });

    [Fact]
    public void QuitSavesOptionsClearsUiAndClosesLog() => Fresh.Run(() =>
    {
        Play.StartBattle();
        string options = Path.Combine(Play.DataPath, "config/user/useroptionscfg.xml");
        // Deleting the options file shows that quit writes it again, not just leaves an earlier
        // save.
        File.Delete(options);
        Play.Do("quit");
        Assert.True(File.Exists(options));
        Assert.Null(UIManager.singleton.UIRoot.Find("DlgControl"));
        XLog.Log.Debug("after quit");
        // The log is closed by quit, so later log calls do not reach the file.
        Assert.DoesNotContain("after quit", File.ReadAllText(Path.Combine(Play.DataPath, "log/game.log")));
    });
}
