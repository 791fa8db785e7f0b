/*
 * Checks the battle HUD: the score table, the crown and killer markers, the kill banners,
 * explosions and drifting clouds. Kills go through BulletController with a bullet owned by the
 * shooter, so the game credits the kill as in play. Deaths caused by the player's own killer come
 * from PlaneRole.OnBeKill. Each test starts a quiet battle in a fresh copy of the game and places
 * its enemies at offsets from the player.
 */
using Client.Bullet;
using Client.Plane;
using Client.UI;
using Client.UI.UICommon;
using UnityEngine;
using Xunit;

[Collection("game")]
public class HudTests
{
    static string Text(IXUIObject widget)
    {
        return ((XUILabel)widget).text;
    }

    static void Kill(PlaneBase shooter, PlaneBase target)
    {
        // A damage of 100000 is far above any plane's Hp, so one processed bullet kills the
        // target. The bullet's PlaneId makes the shooter the killer.
        BulletBehaviour bullet = BulletController.CreateNewBulletBehaviour();
        bullet.PlaneId = shooter.Id;
        bullet.Damage = 100000;
        BulletController.ProcessBullet(bullet, target);
    }

    static string Banner()
    {
        IXUIListItem slot = DlgKillShow.singleton.uiBehaviour.m_List_Show.GetItemByIndex(0);
        // Reads only the first banner slot. It returns null when that slot is hidden, so a test
        // can assert that no banner shows.
        return slot.IsVisible() ? Play.Sprite(slot.GetUIObject("Sprite_Show")) : null;
    }

    [Fact]
    public void ScoreTableCrownAndKillerMarkerFollowThePlanes() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        PlaneBase top = Play.Enemy(200, 100);
        PlaneBase killer = Play.Enemy(-200, 100);
        top.Point = 900;
        killer.Point = 10;
        Play.Player.Point = 50;
        // Marks killer as the plane that last killed the player, which is what shows the killer
        // marker.
        PlaneRole.singleton.OnBeKill(killer);
        Play.Do("wait 1.1");
        DlgBattleInfoBehaviour table = DlgBattleInfo.singleton.uiBehaviour;
        // The table is sorted by points: 900 first, the player's 50 second, 10 third. With only
        // three planes, the fourth row stays hidden.
        Assert.Equal(top.Name, Text(table.m_List_Info.GetItemByIndex(0).GetUIObject("Label")));
        Assert.Equal("900", Text(table.m_List_Info.GetItemByIndex(0).GetUIObject("Label_Score")));
        Assert.Equal(Play.Player.Name, Text(table.m_List_Info.GetItemByIndex(1).GetUIObject("Label")));
        Assert.False(table.m_List_Info.GetItemByIndex(3).IsVisible());
        Assert.Equal("2", Text(table.m_Label_MyRank));
        Assert.Equal("50", Text(table.m_Label_MyScore));
        Assert.True(table.m_Sprite_Arrow.IsVisible());
        Assert.Equal(top.Id, PlaneManager.singleton.TopPointPlaneId);
        Assert.True(DlgSign.singleton.uiBehaviour.m_Sprite_Crown.IsVisible());
        Assert.True(DlgSign.singleton.uiBehaviour.m_Sprite_Skiller.IsVisible());
        // Once the killer dies, its marker goes away within 0.1 s.
        killer.Hp = 0;
        Play.Do("wait 0.1");
        Assert.False(DlgSign.singleton.uiBehaviour.m_Sprite_Skiller.IsVisible());
    });

    [Fact]
    public void StreakAndRevengeKillsShowTheirBanners() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        PlaneBase killer = Play.Enemy(300, 0);
        PlaneRole.singleton.OnBeKill(killer);
        // A first kill in a streak shows no banner.
        Kill(Play.Player, Play.Enemy(-300, 0));
        Play.Do("wait 0.1");
        Assert.Null(Banner());
        // Killing the player's own killer shows revengekill first. Two seconds later the same kill
        // shows doublekill, since it is the second kill in the streak.
        Kill(Play.Player, killer);
        Play.Do("wait 0.1");
        Assert.Equal("revengekill", Banner());
        Play.Do("wait 2");
        Assert.Equal("doublekill", Banner());
        Play.Do("wait 2");
        Assert.Null(Banner());
        // Pressing and releasing J brings the doublekill banner back after it has gone.
        Play.Do("key J down", "wait 0.1", "key J up");
        Assert.Equal("doublekill", Banner());
    });

    [Fact]
    public void ADyingPlaneLeavesAnExplosionThatGoesAway() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        PlaneBase enemy = Play.Enemy(300, 0);
        // The explosion appears at once on death, at the plane's 3D position, and is gone by 1.1
        // s.
        enemy.Hp = 0;
        Transform explosion = UnityGameEntry.Instance.PlaneRoot.Find("Explosion(Clone)");
        Assert.NotNull(explosion);
        Assert.Equal(enemy.RealPos3D, explosion.position);
        Play.Do("wait 1.1");
        Assert.Null(UnityGameEntry.Instance.PlaneRoot.Find("Explosion(Clone)"));
    });

    [Fact]
    public void CloudsDriftLeftAndWrapAround() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Transform cloud = DlgBackGround.singleton.uiBehaviour.m_List_Cloud.GetItemByIndex(0).CachedTransform;
        float x = cloud.localPosition.x;
        Play.Do("wait 1");
        Assert.True(cloud.localPosition.x < x);
        // From x = -1799, one second of drift carries the cloud past 1700, so it has wrapped to
        // the right-hand side.
        cloud.localPosition = new Vector3(-1799, 0, 0);
        Play.Do("wait 1");
        Assert.True(cloud.localPosition.x > 1700);
    });
}
