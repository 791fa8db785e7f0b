/*
 * Drives the death flow through host commands, each test in a fresh copy of the game via
 * Fresh.Run. A death first offers a revive dialog, and closing it or letting it time out leads to
 * the game-over dialog. StartQuietBattle keeps AI planes out, setting Hp to 0 kills the player,
 * and wait commands step the clock.
 */
using Client.Plane;
using Client.UI;
using norleTia;
using UnityEngine;
using Xunit;

[Collection("game")]
public class DeathTests
{
    [Fact]
    public void DeathOffersReviveAndTheAdRevivesWithPointsOnce() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Player.Point = 120;
        Play.Player.Exp = 4;
        Play.Player.Hp = 0;
        // The revive dialog is still hidden 0.4 s after death and shown by 0.6 s. While it is up
        // the game is paused, and the exp at death, 4, is already saved.
        Play.Do("wait 0.4");
        Assert.False(DlgRevive.singleton.IsVisible());
        Play.Do("wait 0.2");
        Assert.True(DlgRevive.singleton.IsVisible());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(4u, Play.Saved().Exp);
        Play.Do("tap DlgRevive/Sprite_Play", "wait 0.1");
        Assert.False(Play.Player.IsDead);
        Assert.Equal(120, Play.Player.Point);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(DlgRevive.singleton.IsVisible());
        // A second death in the same battle skips the revive offer and goes straight to game over.
        Play.Player.Hp = 0;
        Play.Do("wait 0.6");
        Assert.False(DlgRevive.singleton.IsVisible());
        Assert.True(DlgGameOver.singleton.IsVisible());
    });

    [Fact]
    public void ReviveOfferEndsInGameOverWhenClosedOrAfterThreeSeconds() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Player.Hp = 0;
        Play.Do("wait 0.6", "wait 2");
        Assert.True(DlgRevive.singleton.IsVisible());
        // At 2.6 s after death the offer is still up, and by 3.7 s game over has replaced it.
        Play.Do("wait 1.1");
        Assert.False(DlgRevive.singleton.IsVisible());
        Assert.True(DlgGameOver.singleton.IsVisible());
    });

    [Fact]
    public void GameOverShowsTheRoundAndPlayRevivesWithTheChosenPlane() => Fresh.Run(() =>
    {
        Play.Start(nSavedExp: 17, bInvited: true);
        Play.Do("tap DlgLoginSecond/Button_Play");
        PlaneManager.singleton.bUpdateEnemy = false;
        Play.Player.Point = 340;
        Play.Player.Hp = 0;
        Play.Do("wait 0.6", "tap DlgRevive/Button_Close");
        DlgGameOverBehaviour ui = DlgGameOver.singleton.uiBehaviour;
        Assert.Equal("0;", ((XUILabel)ui.m_Label_killValue).text);
        Assert.Equal("340", ((XUILabel)ui.m_Label_PointValue).text);
        // Saved exp 17 gives level 3, the same level the returning login shows.
        Assert.Equal("3", ((XUILabel)ui.m_Label_Level).text);
        Assert.Equal(4, ui.m_List_Planes.Count);
        Assert.Equal(0, ui.m_List_Planes.GetSelectedIndex());
        Play.Do("tap DlgGameOver/Panel/List_Planes/Item3");
        Assert.False(ui.m_Button_Play.IsVisible());
        Play.Do("tap DlgGameOver/Panel/List_Planes/Item1");
        Assert.True(ui.m_Button_Play.IsVisible());
        // Play revives with plane id 2, the id behind Item1, resets the points to 0 and stores
        // that plane as the chosen one.
        Play.Do("tap DlgGameOver/Panel/Button_Play", "wait 0.1");
        Assert.False(DlgGameOver.singleton.IsVisible());
        Assert.False(Play.Player.IsDead);
        Assert.Equal(2, Play.Player.TypeId);
        Assert.Equal(0, Play.Player.Point);
        Assert.Equal(2, UserOptions.Singleton.PlaneId);
    });
}
