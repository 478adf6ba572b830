/*
 * Exercises the boss fight and the camera's pooled spawning through the LevelTest harness. Each
 * test moves the player with Place, advances fixed 0.02 s steps with Run("wait …") or Host.Step,
 * and reads the outcome from counted log lines, animation names, health and pool contents. InPool
 * lists the children of a PoolManager pool with a given name, active or not. A pooled object's
 * activeSelf therefore tells whether it is in use.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class BossTests : LevelTest
{
    readonly Boss3 boss;

    public BossTests()
    {
        // The base constructor has already built the level and waited 0.1 s, so the boss exists
        // here; the field keeps this instance even after the boss is destroyed.
        boss = Find<Boss3>();
    }

    static List<Transform> InPool(string pool, string name)
    {
        var t = PoolManager.Pools[pool].transform;
        // Child order is kept, so Single() and index access assume how many objects of that name
        // the pool has made so far.
        return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.name == name).ToList();
    }

    [Fact]
    public void Boss_attacks_past_MinAttack_facing_the_player_and_throws_on_its_shoot_event()
    {
        // With the player far away, 3 s pass without a throw, so the attack depends on the
        // player's position and not on a timer from the start.
        Run("wait 3");
        Assert.Equal(0, Count("Boss2 Throw"));
        Place(66);
        Assert.False(boss.anim.skeleton.flipX);
        // The throw falls between 2.34 and 2.64 s after placing, since Place adds 0.04 s; the
        // attack animation is already playing before it.
        Run("wait 2.3");
        Assert.Equal("attack", boss.anim.AnimationName);
        Assert.Equal(0, Count("Boss2 Throw"));
        Run("wait 0.3");
        Assert.Equal(1, Count("Boss2 Throw"));
        // The only bullet made so far flies left at 9 units/s, within 0.01.
        Assert.Equal(-9, InPool("Boss3Bullet", "BulletBoss3").Single().GetComponent<Rigidbody2D>().velocity.x, 0.01);
        // At x 83 and y 3.3 the player stands on the far side, and the boss flips to face that
        // way.
        Place(83, 3.3f);
        Assert.True(boss.anim.skeleton.flipX);
    }

    [Fact]
    public void Every_MaxThrowToUseSkill_throws_the_boss_uses_its_three_arcing_shots()
    {
        Place(62);
        // After 7.9 s at x 62, three plain throws and one skill log line have appeared; the fourth
        // throw, 0.4 s later, releases the three bullets that have gravityScale 2.
        Run("wait 7.9");
        Assert.Equal(3, Count("Boss2 Throw"));
        Assert.Equal(1, Count("Boss 2 Use Skill"));
        Run("wait 0.4");
        Assert.Equal(4, Count("Boss2 Throw"));
        Assert.Equal(3, InPool("Boss3Bullet", "BulletBoss3").Count(b => b.gameObject.activeSelf && b.GetComponent<Rigidbody2D>().gravityScale == 2));
    }

    [Fact]
    public void Hits_show_the_health_bar_and_at_zero_the_boss_dies_drops_coins_and_opens_the_way()
    {
        // With 100 HP, 30 damage scales the bar to 70/100 = 0.7 and tints the skeleton red until
        // about 0.6 s later.
        boss.TakeDamage(30, Vector2.zero);
        Assert.True(boss.HealthBar.gameObject.activeSelf);
        Assert.Equal(0.7f, boss.HealthBar.localScale.x, 0.001);
        Assert.Equal(Color.red, boss.anim.skeleton.color);
        Run("wait 0.6");
        Assert.Equal(Color.white, boss.anim.skeleton.color);
        // After this hit the bar is still shown 0.6 s later but hidden by 1.1 s, so it hides some
        // time after the latest hit.
        boss.TakeDamage(10, Vector2.zero);
        Run("wait 0.6");
        Assert.True(boss.HealthBar.gameObject.activeSelf);
        Run("wait 0.5");
        Assert.False(boss.HealthBar.gameObject.activeSelf);

        // This brings the total damage to 100, so HP reaches zero.
        boss.TakeDamage(60, Vector2.zero);
        Run("wait 0.02");
        Assert.Equal("die", boss.anim.AnimationName);
        Assert.Equal(1, Count("[analytics] LevelPassedBOSS"));
        // The coins are not there 1.92 s after the killing hit and all 10 are there by 2.12 s.
        Run("wait 1.9");
        Assert.Empty(InPool("Item", "Coin"));
        Run("wait 0.2");
        Assert.Equal(10, InPool("Item", "Coin").Count);
        Assert.True(GameObject.Find("MovePlatform") != null);
        Assert.True(Find<Boss3>() == null);
        // Once the boss is gone, the player's death and revival log no fail line for the boss
        // level.
        player.GetComponent<PlayerAttackController>().TakeDamage(100, Vector2.zero);
        Run("relife", "wait 0.1");
        Assert.Equal(0, Count("[analytics] LevelFailBOSS"));
    }

    [Fact]
    public void Stepping_back_behind_MinAttack_stops_the_attack_and_crossing_again_starts_one()
    {
        Place(62);
        Run("wait 1.5");
        // At x 55 the player is behind the attack line; the 3 s spent there give no throw.
        Place(55);
        Run("wait 3");
        Assert.Equal(0, Count("Boss2 Throw"));
        Place(62);
        // Again three throws after 7.9 s, as from a fresh start, so stepping back restarts the
        // attack timing.
        Run("wait 7.9");
        Assert.Equal(3, Count("Boss2 Throw"));
    }

    [Fact]
    public void When_the_player_dies_the_boss_wins_and_throws_no_more_until_revived()
    {
        Place(62);
        Run("wait 2.4");
        Assert.Equal("attack", boss.anim.AnimationName);
        // The attack animation is already running at 2.4 s; killing the player now must still stop
        // any throw.
        player.GetComponent<PlayerAttackController>().TakeDamage(100, Vector2.zero);
        Run("wait 0.1");
        Assert.Equal("win", boss.anim.AnimationName);
        Assert.Equal(1, Count("[analytics] LevelFailBOSS"));
        Run("wait 5");
        Assert.Equal(0, Count("Boss2 Throw"));
        Run("relife", "wait 0.1");
        Assert.Equal("idle", boss.anim.AnimationName);
        Place(62);
        // After revival, the first throw comes within 2.6 s of placing, as in a first approach.
        Run("wait 2.6");
        Assert.Equal(1, Count("Boss2 Throw"));
    }

    [Fact]
    public void Boss_bullet_that_meets_the_player_deals_10_and_goes_back_to_its_pool()
    {
        Place(66);
        Run("wait 3.5");
        // 100 − 10: the bullet thrown at x 66 hits the player and goes back to its pool as
        // inactive.
        Assert.Equal(90, player.Health);
        Assert.False(InPool("Boss3Bullet", "BulletBoss3").Single().gameObject.activeSelf);
    }

    [Fact]
    public void Boss_bullets_smoke_on_the_wall_and_on_the_ground_before_they_go()
    {
        Place(62);
        while (InPool("Boss3Bullet", "Smoke").Count == 0) Host.Step();
        var bullet = InPool("Boss3Bullet", "BulletBoss3").Single();
        var smoke = InPool("Boss3Bullet", "Smoke").Single();
        // Wall smoke turns 270° about z and takes the x of the bullet's second child.
        Assert.Equal(270, smoke.rotation.eulerAngles.z, 0.01);
        Assert.Equal(bullet.GetChild(1).position.x, smoke.position.x, 0.01);
        // The bullet stays active between 0.18 and 0.22 s after its smoke appears.
        Run("wait 0.18");
        Assert.True(bullet.gameObject.activeSelf);
        Run("wait 0.04");
        Assert.False(bullet.gameObject.activeSelf);

        Run("wait 6");
        // Ground smokes keep angle 0 and sit within 0.2 of y 0; after 6 s there are three of them.
        var ground = InPool("Boss3Bullet", "Smoke").Where(s => s.rotation.eulerAngles.z == 0).ToList();
        Assert.Equal(3, ground.Count);
        Assert.All(ground, s => Assert.InRange(s.position.y, -0.2f, 0.2f));
        Assert.All(InPool("Boss3Bullet", "BulletBoss3"), b => Assert.False(b.gameObject.activeSelf));
    }

    [Fact]
    public void Boss_bullets_vanish_on_a_trap_at_once_and_otherwise_after_TimeLife()
    {
        // From x 83, y 3.3, the first bullet hits nothing it can smoke on, so it lasts its life
        // time of between 2.9 and 3.1 s after the throw frame.
        Place(83, 3.3f);
        while (Count("Boss2 Throw") == 0) Host.Step();
        var bullet = InPool("Boss3Bullet", "BulletBoss3").Single();
        Run("wait 2.9");
        Assert.True(bullet.gameObject.activeSelf);
        Run("wait 0.2");
        Assert.False(bullet.gameObject.activeSelf);

        while (Count("Boss2 Throw") < 4) Host.Step();
        Run("wait 1.5");
        // Within 1.5 s of the fourth throw, all bullets are inactive with no smoke and no damage
        // to the player.
        Assert.All(InPool("Boss3Bullet", "BulletBoss3"), b => Assert.False(b.gameObject.activeSelf));
        Assert.Empty(InPool("Boss3Bullet", "Smoke"));
        Assert.Equal(100, player.Health);
    }

    [Fact]
    public void Camera_spawns_pooled_enemies_boxes_and_statues_at_their_markers_and_despawns_them_when_it_leaves()
    {
        Place(36);
        var enemy = GameObject.Find("MO1").transform;
        Assert.True(PoolManager.Pools["Enemy"].IsSpawned(enemy));
        // Standing at x 36 brings the MO1 marker into view, and the pooled enemy is placed at x
        // 40.
        Assert.Equal(40, enemy.position.x);
        Assert.Single(InPool("Item", "BinhBonus"));
        Assert.Single(InPool("Item", "Gift"));
        Place(0);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.False(PoolManager.Pools["Enemy"].IsSpawned(enemy));
        // On return, the same transform is reused, so the Enemy pool still has a single child.
        Place(36);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(1, PoolManager.Pools["Enemy"].transform.childCount);
    }

    [Fact]
    public void A_killed_marker_neither_spawns_nor_despawns()
    {
        Place(30);
        var marker = GameObject.Find("PoolEnemyMO1").GetComponent<PoolEnemy>();
        var enemy = marker.ObjectPoolingCurrent;
        // Once the marker is flagged as killed, moving away leaves the enemy active, and coming
        // back does not reactivate it after it was switched off by hand.
        marker.IsKill = true;
        Place(0);
        Assert.True(enemy.gameObject.activeSelf);
        enemy.gameObject.SetActive(false);
        Place(30);
        Assert.False(enemy.gameObject.activeSelf);
    }
}
