/*
 * Scripted battle scenarios, each run through Fresh.Run. A scenario opens a battle with
 * Play.StartQuietBattle and drives the player's plane with Play.Do steps ("press", "drag",
 * "release", "key", "wait"). It places AI planes with Play.Enemy and spawns items and stars
 * through their managers, then asserts on plane state, dialog visibility and the objects under
 * ItemsRoot and BulletsRoot. Every test sits in the xUnit collection "game", so they run one after
 * another rather than in parallel. That matters because they all read shared singletons such as
 * PlaneRole.singleton and PlaneManager.singleton.
 */
using System.Collections.Generic;
using Client.Bullet;
using Client.Item;
using Client.Plane;
using Client.Star;
using Client.UI;
using Game;
using norleTia.Audio;
using UnityEngine;
using Xunit;

[Collection("game")]
public class BattleTests
{
    /// <summary>
    /// UI path of the joystick sprite that the first test presses before dragging from there.
    /// </summary>
    const string Joystick = "DlgJoyStick/Anchor_BottomLeft/Group_Joy/Sprite_Mask";

    // The T behaviours on the children of root, the hidden ones too only when asked.
    static List<T> Children<T>(Transform root, bool bHidden = false) where T : Component
    {
        List<T> found = new List<T>();
        // Only direct children are scanned through GetChild, so a T on a grandchild is not found;
        // a root with no children gives an empty list.
        for (int i = 0; i < root.childCount; ++i)
        {
            T t = root.GetChild(i).GetComponent<T>();
            // activeInHierarchy is also false when an ancestor is inactive, so bHidden true is the
            // only way to count objects that are switched off.
            if (null != t && (bHidden || t.gameObject.activeInHierarchy))
            {
                found.Add(t);
            }
        }
        return found;
    }

    // The sprite the shown canister item draws with.
    static string CanisterSprite()
    {
        // Find gives null when no shown item has TypeId 104, and the next line then throws, so
        // callers create a 104 item first.
        ItemBehaviour canister = Children<ItemBehaviour>(UnityGameEntry.Instance.ItemsRoot).Find(item => item.Item.TypeId == 104);
        Transform model = canister.TransformCached.Find("Model");
        // The Model child must be on screen, or the sprite read back would not be what the player
        // sees.
        Assert.True(model.gameObject.activeInHierarchy);
        return Play.Sprite(model.GetComponent<XUISprite>());
    }

    [Fact]
    public void JoystickSteersThePlaneAndTheCameraFollows() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 0.1");
        // At 0.1 s the start protection is on, and the anchor dialog shows its protect sprite.
        Assert.True(PlaneRole.singleton.IsInProtect);
        Assert.True(DlgAnchor.singleton.uiBehaviour.m_Sprite_Protect.IsVisible());
        Play.Do("press " + Joystick + " 200 150", "drag 5 0", "wait 0.5");
        // Inside the dead zone the heading stays up.
        Assert.Equal(0f, Play.Player.Pos.x, 1);
        // The drag now totals 65 to the right, outside the dead zone, and is held for 1.5 s.
        Play.Do("drag 60 0", "wait 1.5", "release");
        Assert.Equal(Vector2.right, PlaneRole.singleton.Direction);
        Assert.True(Play.Player.Pos.x > 100);
        // eulerAngles.z is always in [0, 360), so a heading of -90 reads as 270; 270 - 360 gives
        // back -90.
        Assert.Equal(-90f, DlgAnchor.singleton.uiBehaviour.m_Sprite.CachedTransform.eulerAngles.z - 360f, 1);
        Vector3 camera = Camera.main.transform.localPosition;
        // The camera's local x matching the plane's x is what shows the camera follows.
        Assert.Equal(Play.Player.Pos.x, camera.x, 1);
        Play.Do("wait 1.5");
        // The waits so far total 0.1 + 0.5 + 1.5 + 1.5 = 3.6 s, and by then the protection is
        // over.
        Assert.False(PlaneRole.singleton.IsInProtect);
    });

    [Fact]
    public void LeavingTheAreaWarnsAndKillsAfterThreeSeconds() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        // x = 1600 is outside the allowed area, as the warning asserted below shows.
        Play.Player.SetPosition(new Vector2(1600, 0));
        Play.Do("wait 1");
        Assert.True(DlgAlert.singleton.IsVisible());
        Assert.True(AudioManager.singleton.WarnMusicAudio.isPlaying);
        Play.Player.SetPosition(Vector2.zero);
        // Coming back inside clears the alert and stops the warning music within 0.2 s.
        Play.Do("wait 0.2");
        Assert.False(DlgAlert.singleton.IsVisible());
        Assert.False(AudioManager.singleton.WarnMusicAudio.isPlaying);
        Play.Player.SetPosition(new Vector2(1600, 0));
        Play.Do("wait 2.5");
        Assert.False(Play.Player.IsDead);
        Play.Do("wait 1");
        // Still alive after 2.5 s and dead after 3.5 s, so the earlier second outside did not
        // count toward the three.
        Assert.True(Play.Player.IsDead);
    });

    [Fact]
    public void ShotsHitAPlaneAndAKillGivesPointsHpAndExp() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        // This far plane keeps the crown away, just as in the item and star tests, so the HP
        // asserted below has no crown bonus.
        Play.Enemy(1000, 0).Point = 10000;
        PlaneBase enemy = Play.Enemy(0, 160);
        // Space is held for only 0.034 s, enough for a single volley.
        Play.Do("wait 0.1", "key Space down", "wait 0.034", "key Space up", "wait 0.2");
        // The player's bullets take 50 from an AI plane.
        Assert.Equal(enemy.HpMax - 50, enemy.Hp);
        enemy.Point = 300;
        // At 50 HP one more volley of 50 kills the enemy.
        enemy.Hp = 50;
        enemy.SetPosition(Play.Player.Pos + new Vector2(0, 160));
        Play.Player.Hp = 300;
        // The second volley goes through the on-screen fire button, so both fire inputs are
        // exercised.
        Play.Do("press DlgControl/Anchor_BottomRight/Button_Fire", "wait 0.034", "release", "wait 0.2");
        Assert.True(enemy.IsDead);
        Assert.Equal(40 + 3 * 15, Play.Player.Point);
        Assert.Equal(1, Play.Player.Exp);
        Assert.Equal(1u, PlaneRole.singleton.KillCount);
        // The player was set to 300 HP and ends on 380, so this kill gives 80 HP.
        Assert.Equal(380, Play.Player.Hp);
    });

    [Fact]
    public void EnemyShotsScaleWithDamageRatioAndAiHitsAreHalved() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        PlaneBase shooter = Play.Enemy(0, 200);
        PlaneBase other = Play.Enemy(400, 200);
        // DamageRatio works as a percentage: a bullet of 50 scaled by 50 takes 50 * 50 / 100 = 25
        // from the player.
        Assert.Equal(50, ((PlaneAI)shooter).DamageRatio);
        BulletBehaviour bullet = BulletController.CreateNewBulletBehaviour();
        bullet.PlaneId = shooter.Id;
        bullet.Damage = 50;
        // ProcessBullet is called directly, so the hit does not depend on the bullet's flight.
        BulletController.ProcessBullet(bullet, Play.Player);
        Assert.Equal(Play.Player.HpMax - 25, Play.Player.Hp);
        bullet = BulletController.CreateNewBulletBehaviour();
        bullet.PlaneId = shooter.Id;
        bullet.Damage = 50;
        BulletController.ProcessBullet(bullet, other);
        // An AI bullet hitting another AI plane also takes 25 of its 50, the halving named in the
        // test.
        Assert.Equal(other.HpMax - 25, other.Hp);
        // A plane's own bullet passes through it.
        bullet = BulletController.CreateNewBulletBehaviour();
        bullet.PlaneId = shooter.Id;
        bullet.Damage = 50;
        BulletController.ProcessBullet(bullet, shooter);
        Assert.Equal(shooter.HpMax, shooter.Hp);
    });

    [Fact]
    public void RammingPlanesBothLoseHpAndHpComesBack() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        PlaneBase enemy = Play.Enemy(0, 40);
        Play.Do("wait 0.1");
        // One hit each per contact: 25 scaled by the AI's ratio for the player, 25 for the AI.
        Assert.Equal(Play.Player.HpMax - 25 * ((PlaneAI)enemy).DamageRatio / 100, Play.Player.Hp);
        Assert.Equal(enemy.HpMax - 25, enemy.Hp);
        // Moving the enemy far away ends the contact, so the HP can come back over the 6.5 s that
        // follow.
        enemy.SetPosition(new Vector2(1000, 1000));
        Play.Survive(6.5f, false);
        Assert.Equal(Play.Player.HpMax, Play.Player.Hp);
    });

    [Fact]
    public void AiPlanesFillUpFightAndReviveFiveSecondsAfterDeath() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        // Turning bUpdateEnemy on lets the manager add AI planes by itself, which the other tests
        // do not do.
        PlaneManager.singleton.bUpdateEnemy = true;
        Play.Survive(4);
        Assert.Equal(6, PlaneManager.singleton.ListAllPlane.Count);
        PlaneBase hunter = Play.Enemy(600, 0);
        // Two AI planes 250 apart are placed close enough to fight each other.
        PlaneBase prey = Play.Enemy(600, 250);
        Play.Survive(2);
        // The true argument also counts bullets whose objects are already inactive.
        Assert.Contains(Children<BulletBehaviour>(UnityGameEntry.Instance.BulletsRoot, true), bullet => bullet.PlaneId == hunter.Id || bullet.PlaneId == prey.Id);
        hunter.Hp = 0;
        Play.Survive(4.5f);
        Assert.True(hunter.IsDead);
        Play.Survive(1);
        // The plane is dead at 4.5 s and alive at 5.5 s with full HP, which brackets the
        // five-second revival.
        Assert.False(hunter.IsDead);
        Assert.Equal(hunter.HpMax, hunter.Hp);
    });

    [Fact]
    public void ItemsGivePointsHpAndWeaponsWithAmmo() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        // A far plane with many points keeps the crown, and its HP bonus, away from the player.
        Play.Enemy(1000, 0).Point = 10000;
        Play.Player.Hp = 200;
        ItemManager.singleton.CreateNewItem(102, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.1");
        Assert.Equal(10, Play.Player.Point);
        // One 102 pickup gives 10 points, 20 HP (200 to 220), weapon 102 and 10 rounds of ammo,
        // shown in the item info dialog.
        Assert.Equal(220, Play.Player.Hp);
        Assert.Equal(102u, Play.Player.BulletId);
        Assert.True(DlgItemInfo.singleton.uiBehaviour.m_Root.IsVisible());
        Assert.Equal("10", ((XUILabel)DlgItemInfo.singleton.uiBehaviour.m_Label_Count).text);
        Assert.Equal("icon_missile", Play.Sprite(DlgItemInfo.singleton.uiBehaviour.m_Sprite_Item));
        Play.Do("wait 0.5");
        // A plane touching an item that is still shrinking away gets nothing, and a new item
        // made meanwhile stays in place.
        ItemManager.singleton.CreateNewItem(201, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.034");
        PlaneBase enemy = Play.Enemy(0, 0);
        int enemyPoint = enemy.Point;
        Vector2 itemPos = Play.Player.Pos + new Vector2(500, 500);
        ItemManager.singleton.CreateNewItem(104, itemPos, -Vector2.up);
        Play.Do("wait 0.2");
        // The enemy's points are unchanged, so it got nothing from the 201 item the player had
        // just taken.
        Assert.Equal(enemyPoint, enemy.Point);
        Assert.Contains(Children<ItemBehaviour>(UnityGameEntry.Instance.ItemsRoot),
            item => item.Item != null && item.TransformCached.localPosition.x == itemPos.x);
        enemy.SetPosition(new Vector2(1000, 1000));
        ItemManager.singleton.CreateNewItem(102, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.5");
        // A second 102 pickup adds its 10 rounds to the unspent 10, giving 20.
        Assert.Equal(20, Play.Player.BulletCount);
        ItemManager.singleton.CreateNewItem(201, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.5");
        Assert.Equal(Play.Player.HpMax, Play.Player.Hp);
        // The 40 points match four 10-point pickups: two of 102 and two of 201.
        Assert.Equal(40, Play.Player.Point);
    });

    [Fact]
    public void SuperLaserGreysItemsUntilSpentAndDropsWhereItsHolderDies() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        ItemManager.singleton.CreateNewItem(104, Play.Player.Pos + new Vector2(500, 500), -Vector2.up);
        ItemManager.singleton.CreateNewItem(107, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.1");
        Assert.Equal(107u, Play.Player.BulletId);
        // While the player holds 107, the canister item is drawn grey.
        Assert.Equal("item_canister_gray", CanisterSprite());
        // Only one super laser item comes within a minute, and a drop counts as one.
        Play.Survive(61);
        // The death is moved to (300, 300) so the dropped 107 item can be found within 20 units of
        // that spot.
        Play.Player.SetPosition(new Vector2(300, 300));
        Play.Player.Hp = 0;
        Play.Do("wait 0.1");
        Assert.Contains(Children<ItemBehaviour>(UnityGameEntry.Instance.ItemsRoot),
            item => item.Item.TypeId == 107 && ((Vector2)item.TransformCached.localPosition - new Vector2(300, 300)).magnitude < 20);
    });

    /// <summary>
    /// The lambda takes weapon as its own parameter, and Fresh.Run is given the value to pass in.
    /// </summary>
    [Theory]
    [InlineData(102u)]
    [InlineData(103u)]
    [InlineData(104u)]
    [InlineData(105u)]
    [InlineData(106u)]
    [InlineData(107u)]
    public void EachWeaponItemFiresAndHits(uint weapon) => Fresh.Run((uint weapon) =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        ItemManager.singleton.CreateNewItem(weapon, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.1");
        Assert.Equal(weapon, Play.Player.BulletId);
        // The bomb drops below the plane; the others fire ahead.
        PlaneBase enemy = Play.Enemy(0, weapon == 105 ? -120 : 150);
        enemy.SetDirection(Play.Player.ShotDirection);
        int count = Play.Player.BulletCount;
        // Space held for 0.6 s must both hurt the enemy and spend ammo, for every weapon.
        Play.Do("key Space down", "wait 0.6", "key Space up");
        Assert.True(enemy.Hp < enemy.HpMax);
        Assert.True(Play.Player.BulletCount < count);
    }, weapon);

    [Fact]
    public void ALaserFiredWhileTurningSparesItsShooter() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        Play.Enemy(1000, 0).Point = 10000;
        // Picking up 103 gives the player the laser used in this test.
        ItemManager.singleton.CreateNewItem(103, Play.Player.Pos, -Vector2.up);
        Play.Do("wait 0.1");
        PlaneBase enemy = Play.Enemy(150, 25);
        int hp = Play.Player.Hp;
        // Mid-turn the nose is short of the collider's edge, so the ray starts inside the shooter.
        PlaneRole.singleton.ChangeDirection(Vector2.right);
        // The shot comes 0.067 s into the turn, while the nose is still swinging.
        Play.Do("wait 0.067", "key Space down", "wait 0.034", "key Space up");
        Assert.Equal(hp, Play.Player.Hp);
        Assert.True(enemy.Hp < enemy.HpMax);
        // Two lasers fired together each show a beam of their own.
        Play.Do("wait 0.7");
        enemy.AddItem(103);
        // && short-circuits, so enemy.Shot runs only if the player's Shot returns true.
        Assert.True(Play.Player.Shot() && enemy.Shot());
        // Two LaserBehaviour objects under BulletsRoot mean one beam for each shooter.
        Assert.Equal(2, Children<LaserBehaviour>(UnityGameEntry.Instance.BulletsRoot).Count);
    });

    [Fact]
    public void SpendingTheSuperLaserBringsItemsBack() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        ItemManager.singleton.CreateNewItem(104, Play.Player.Pos + new Vector2(500, 500), -Vector2.up);
        ItemManager.singleton.CreateNewItem(107, Play.Player.Pos, -Vector2.up);
        // Space stays held through six seconds of survival so the whole super laser's ammo is
        // spent.
        Play.Do("wait 0.1", "key Space down");
        Play.Survive(6);
        Play.Do("key Space up");
        Assert.Equal(0, Play.Player.BulletCount);
        // Once the ammo is gone, the canister is drawn in colour again.
        Assert.Equal("item_canister", CanisterSprite());
    });

    [Fact]
    public void StarsGivePointsHpAndARush() => Fresh.Run(() =>
    {
        Play.StartQuietBattle();
        Play.Do("wait 3.1");
        // A far plane with many points keeps the crown, and its HP bonus, away from the player.
        Play.Enemy(1000, 0).Point = 10000;
        Play.Player.Hp = 200;
        // The star is 40 above the player, close enough to be collected within 0.034 s.
        StarManager.singleton.CreateNewStar(Play.Player.Pos + new Vector2(0, 40));
        Play.Do("wait 0.034");
        Assert.Equal(5, Play.Player.Point);
        Assert.Equal(220, Play.Player.Hp);
        // One star gives 5 points, 20 HP and sets IsStar, the rush.
        Assert.True(Play.Player.IsStar);
        // A plane touching a star that is still shrinking away gets nothing, and a new star made
        // meanwhile stays in place.
        PlaneBase enemy = Play.Enemy(0, 0);
        Vector2 starPos = Play.Player.Pos + new Vector2(500, 500);
        StarManager.singleton.CreateNewStar(starPos);
        Play.Do("wait 0.2");
        Assert.False(enemy.IsStar);
        Assert.Contains(Children<StarBehaviour>(UnityGameEntry.Instance.ItemsRoot),
            star => ((Vector2)star.TransformCached.localPosition - starPos).magnitude < 1);
        enemy.SetPosition(new Vector2(1000, 1000));
        Play.Do("wait 1");
        // The rush has ended by 1.234 s after the pickup.
        Assert.False(Play.Player.IsStar);
        // A dive held for over a second rushes too.
        PlaneRole.singleton.ChangeDirection(Vector2.down);
        Play.Do("wait 1");
        Assert.False(Play.Player.IsDive);
        Play.Do("wait 1");
        // No dive after one second of heading down, but a dive after two.
        Assert.True(Play.Player.IsDive);
    });
}
