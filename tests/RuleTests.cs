/*
 * Tests game rules outside the death and HUD flows: level arithmetic, persistence of user options,
 * closing dialogs, list selection, and the service buttons on login and game over. Service calls
 * are checked through the game's log file under Play.DataPath. Play.Start sets that path, so Log
 * is only valid after a start.
 */
using System;
using System.IO;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using norleTia;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RuleTests
{
    static string Log()
    {
        return File.ReadAllText(Path.Combine(Play.DataPath, "log/game.log"));
    }

    [Fact]
    public void LevelsAddUpTheExpOfEachRank() => Fresh.Run(() =>
    {
        Play.Start();
        int rest;
        // Exp 4 stays in level 1 and 5 reaches level 2 with nothing over, so rank 1 needs 5. Exp
        // 17 is level 3 with 2 over, so rank 2 needs 10: 5 + 10 = 15, and 17 - 15 = 2.
        Assert.Equal(1, PlaneRole.GetLevel(4, out rest));
        Assert.Equal(4, rest);
        Assert.Equal(2, PlaneRole.GetLevel(5, out rest));
        Assert.Equal(0, rest);
        Assert.Equal(3, PlaneRole.GetLevel(17, out rest));
        Assert.Equal(2, rest);
    });

    [Fact]
    public void SavedOptionsComeBackOnTheNextStart() => Fresh.Run(() =>
    {
        Play.Start();
        UserOptions options = UserOptions.Singleton;
        options.UserId = "Pilot";
        options.Exp = 33;
        options.PlaneId = 4;
        options.MuteSound = true;
        options.ShowCount = 12;
        options.FirstLoginTime = new DateTime(2026, 3, 2, 8, 5, 9, DateTimeKind.Local);
        options.HasInvitedByFB = true;
        options.ReachedStepId.Add(3);
        options.ReachedStepId.Add(7);
        // Away from UTC, the time read back keeps its value through another save.
        string tz = Environment.GetEnvironmentVariable("TZ");
        // ClearCachedData makes TimeZoneInfo read the new TZ, so Local time differs from UTC while
        // saving and loading.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        UserOptions saved;
        try
        {
            options.SaveUserConfig();
            // Loading and saving a second time before the final load checks that a time read back
            // round-trips unchanged. The finally block restores TZ even if a save throws.
            Play.Saved().SaveUserConfig();
            saved = Play.Saved();
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
        Assert.True(saved.HasSet);
        Assert.Equal("Pilot", saved.UserId);
        Assert.Equal(33u, saved.Exp);
        Assert.Equal(4, saved.PlaneId);
        Assert.True(saved.MuteSound);
        Assert.Equal(12, saved.ShowCount);
        Assert.Equal(options.FirstLoginTime, saved.FirstLoginTime);
        Assert.True(saved.HasInvitedByFB);
        // The reached step ids come back in the order they were added.
        Assert.Equal(new[] { 3, 7 }, saved.ReachedStepId);
    });

    [Fact]
    public void ClosingAllDialogsKeepsThePersistentAlert() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        // At x = 1600 the alert dialog is shown within 0.2 s, which gives CloseAllDlg a dialog
        // that must survive.
        Play.Player.SetPosition(new Vector2(1600, 0));
        Play.Do("wait 0.2");
        UIManager.singleton.CloseAllDlg((uint)EnumCloseDlgTag.CDT_GAME_STATE_GAMEMAINE_LEAVE);
        Assert.True(DlgAlert.singleton.IsVisible());
        Assert.False(DlgControl.singleton.IsVisible());
        Assert.False(DlgBattleInfo.singleton.IsVisible());
    });

    [Fact]
    public void ListsSelectByIdAndByIndex() => Fresh.Run(() =>
    {
        Play.Start(nSavedExp: 0);
        IXUIList planes = DlgLoginSecond.singleton.uiBehaviour.m_List_Planes;
        planes.SetSelectedItemById(3);
        // Id 3 sits at index 2 and index 1 holds id 2, so ids and indexes differ by one here.
        Assert.Equal(2, planes.GetSelectedIndex());
        Assert.Equal(3u, planes.GetSelectedItem().id);
        planes.SetSelectedIndex(1);
        Assert.Equal(2u, planes.GetSelectedItem().id);
        planes.SetSelectedItemById(99);
        // An unknown id clears the selection: index -1 and a null item rather than an exception.
        Assert.Equal(-1, planes.GetSelectedIndex());
        Assert.Null(planes.GetSelectedItem());
    });

    [Fact]
    public void LoginAndGameOverButtonsReachTheirServices() => Fresh.Run(() =>
    {
        Play.Start();
        Play.Do("tap DlgLogin/Anchor_TopRight/Button_Appraise", "tap DlgLogin/Input_Name", "tap DlgLogin/Button_Play",
            "tap DlgGuide/Click", "wait 2.2", "tap DlgGuide/Click");
        PlaneManager.singleton.bUpdateEnemy = false;
        UserOptions.Singleton.ShowCount = 9;
        Play.Player.Hp = 0;
        Play.Do("wait 0.6", "tap DlgRevive/Button_Close");
        // Showing game over raises ShowCount by one, from 9 to 10.
        Assert.Equal(10, UserOptions.Singleton.ShowCount);
        Play.Do("tap DlgGameOver/Panel/Button_Like", "tap DlgGameOver/Panel/Button_Share", "tap DlgGameOver/Panel/Button_GameCenter", "tap DlgGameOver/Panel/Button_Invite", "wait 0.1");
        string log = Log();
        Assert.Contains("store rating app=000000000", log);
        Assert.Contains("event=2", log);
        Assert.Contains("event=GABehaviourDidShowGameOverContent", log);
        // Either message is accepted, since game over may show a cross ad page or an interstitial.
        Assert.Matches("cross ad page shown|interstitial shown", log);
        Assert.Contains("facebook like", log);
        Assert.Contains("share list", log);
        Assert.Contains("leaderboard UI requested", log);
        // The invite button records the Facebook invite, which unlocks plane 3.
        Assert.True(UserOptions.Singleton.HasInvitedByFB);
        Assert.True(PlaneRole.singleton.IsCanUsePlane(3));
    });
}
