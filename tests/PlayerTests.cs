/*
 * Tests the player's running, jumping, wall sliding, punching, shooting, damage, pickups,
 * checkpoint and level end. Keys are held through Host.Hold and Release or through the hold and
 * press commands, and the player is moved with Place to x positions where scenery sits. Results
 * are read from the player, its attack controller (Attack) and its SkeletonAnimation (Skeleton)
 * after fixed 0.02 s steps. A 0.5 s run covers about 3 units. Pool child counts show bullets and
 * effects.
 */
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : LevelTest
{
    SkeletonAnimation Skeleton => player.GetComponent<SkeletonAnimation>();
    PlayerAttackController Attack => player.GetComponent<PlayerAttackController>();

    float HighestDuring(float seconds)
    {
        float top = player.transform.position.y;
        // 50 steps per second: 0.6 s is 30 steps, and the start height counts as well.
        for (int i = 0; i < seconds * 50; i++)
        {
            Host.Step();
            top = System.Math.Max(top, player.transform.position.y);
        }
        return top;
    }

    [Fact]
    public void Run_faces_the_way_stops_on_release_and_lands()
    {
        Host.Hold(KeyCode.A);
        Run("wait 0.5");
        Assert.Equal("run", Skeleton.AnimationName);
        Assert.False(player.isFacingRight);
        Assert.True(Skeleton.skeleton.FlipX);
        Host.Release(KeyCode.A);
        Run("wait 0.5");
        float stopped = player.transform.position.x;
        // 0.5 s of running left, then letting go, stops the player near x −3.
        Assert.Equal(-3, stopped, 0.2);
        Run("hold RightArrow 0.5");
        Assert.True(player.isFacingRight);
        Assert.Equal(stopped + 3, player.transform.position.x, 0.2);

        player.bonus = Player.BonusType.FastSpeed;
        Run("hold D 0.5");
        // With FastSpeed, 0.5 s of running covers 6 units instead of 3: from stopped + 3 to
        // stopped + 9.
        Assert.Equal(stopped + 9, player.transform.position.x, 0.2);

        // Baselines are taken first, since the earlier runs may already have logged landings or
        // made effects.
        int landed = Count("[sound] MainLand"), smoke = PoolManager.Pools["Effect"].transform.childCount;
        // Two presses give a jump and an air jump but only one landing, with one landing sound and
        // one new Effect child.
        Run("press Space", "press Space", "wait 1.5");
        Assert.Equal(landed + 1, Count("[sound] MainLand"));
        Assert.Equal(smoke + 1, PoolManager.Pools["Effect"].transform.childCount);
        Run("press Space");
        // The jump sound count is 3: the two from the double jump and this one.
        Assert.Equal(3, Count("[sound] MainJump"));
    }

    [Fact]
    public void Jump_reaches_max_height_an_early_release_caps_it_and_air_jumps_run_out()
    {
        Host.Hold(KeyCode.Space);
        float full = HighestDuring(0.6f);
        Host.Release(KeyCode.Space);
        Run("wait 1");
        // The player stands at y 0.8, so a held jump peaks at 0.8 plus maxJumpHeight, within 0.2.
        Assert.Equal(0.8f + player.maxJumpHeight, full, 0.2);

        Run("press UpArrow");
        float early = HighestDuring(0.6f);
        // A press lasting one step peaks between the minimum jump height and 1.5 above the ground.
        Assert.InRange(early, 0.8f + player.minJumpHeight, 0.8f + 1.5f);

        Run("wait 1", "press Space", "press Space", "press Space");
        // Of the three presses, only two jump, giving a total of 1 + 1 + 2 = 4, so the air jumps
        // run out.
        Assert.Equal(4, Count("[sound] MainJump"));
    }

    /// <summary>
    /// The cases give the key held with Space on the wall: A (toward the wall) gives 7.5 and 16,
    /// with or without FastSpeed; no key gives 8.5 and 7; D gives 18 and 17.
    /// </summary>
    [Theory]
    [InlineData(KeyCode.A, 7.5f, 16)]
    [InlineData(KeyCode.A, 7.5f, 16, Player.BonusType.FastSpeed)]
    [InlineData(null, 8.5f, 7)]
    [InlineData(KeyCode.D, 18, 17)]
    public void Wall_slide_holds_the_fall_and_a_jump_climbs_hops_off_or_leaps_by_the_keys(KeyCode? key, float vx, float vy, Player.BonusType bonus = Player.BonusType.None)
    {
        player.bonus = bonus;
        Host.Hold(KeyCode.A);
        // At x −9, y 8 the player falls beside a wall on the left while A pushes into it.
        Place(-9, 8);
        Run("wait 0.6");
        Assert.True(player.controller.collisions.left);
        // The fall is held to between wallSlideSpeedMax and 0.75 more than it, downward.
        Assert.InRange(player.velocity.y, -player.wallSlideSpeedMax - 0.75f, -player.wallSlideSpeedMax);
        Host.Release(KeyCode.A);
        if (key != null) Host.Hold(key.Value);
        Host.Hold(KeyCode.Space);
        // A single step, so the velocity read is the one from the jump frame.
        Host.Step();
        Assert.Equal(vx, player.velocity.x, 0.01);
        Assert.Equal(vy, player.velocity.y, 0.01);
    }

    [Fact]
    public void Wall_slide_sticks_for_wallStickTime_when_pushing_away()
    {
        Host.Hold(KeyCode.A);
        Place(-9, 8);
        Run("wait 0.6");
        float x = player.transform.position.x;
        Host.Release(KeyCode.A);
        Host.Hold(KeyCode.D);
        Run("wait 0.2");
        // Pushing away, the player keeps x unchanged for 0.2 s and has moved off by 0.5 s.
        Assert.Equal(x, player.transform.position.x, 0.001);
        Run("wait 0.3");
        Assert.True(player.transform.position.x > x + 0.1f);
    }

    [Fact]
    public void One_way_platform_is_passed_going_up_and_S_drops_through_it()
    {
        Place(3);
        Run("hold Space 0.6", "wait 1");
        Assert.True(player.controller.collisions.below);
        // The platform near x 3 holds the player at y 3.3 after jumping up through it; S drops the
        // player back to the ground at 0.8.
        Assert.Equal(3.3f, player.transform.position.y, 0.05);
        Run("press S", "wait 0.8");
        Assert.Equal(0.8f, player.transform.position.y, 0.05);
    }

    [Fact]
    public void G_punches_the_boss_in_reach_after_attackAfterTime_once_a_cooldown()
    {
        var boss = Find<Boss3>();
        Place(71);
        Run("press G", "wait 0.5");
        // From x 71 the punch does not reach.
        Assert.Equal(100, boss.HP);
        Place(73);
        Run("press G");
        Assert.Equal("attack2", Skeleton.AnimationName);
        // The damage lands only after the 0.15 s wait, not on the press.
        Assert.Equal(100, boss.HP);
        Run("wait 0.15");
        Assert.Equal(100 - GameData.Punch_PlayerDamage, boss.HP);
        Run("press G", "wait 0.2");
        // After three presses so far, two punch sounds are logged, and the press within the
        // cooldown adds no damage.
        Assert.Equal(2, Count("[sound] MainPunch"));
        Run("wait 0.2", "press G", "wait 0.2");
        // Another press, 0.4 s after the hit that landed, deals a second hit.
        Assert.Equal(100 - 2 * GameData.Punch_PlayerDamage, boss.HP);
    }

    [Fact]
    public void F_spends_a_bullet_at_once_and_fires_one_that_hits_the_boss()
    {
        var boss = Find<Boss3>();
        var pool = PoolManager.Pools["Item"].transform;
        Place(68);
        Run("press F");
        // The bullet count drops at once, while the pool is still empty.
        Assert.Equal(9, Attack.BulletNumber);
        Assert.Contains("[event] OnPlayerBulletChanged 9", Host.Log);
        Assert.Equal(0, pool.childCount);
        Run("wait 0.2", "press F");
        Assert.Equal(1, pool.childCount);
        // After two presses 0.2 s apart, one bullet exists and only one was spent; it flies right
        // at 12.
        Assert.Equal(9, Attack.BulletNumber);
        Assert.Equal(12, pool.GetChild(0).GetComponent<Rigidbody2D>().velocity.x);
        Run("wait 0.6");
        Assert.Equal(100 - GameData.Bullet_PlayerDamage, boss.HP);
        Assert.False(pool.GetChild(0).gameObject.activeSelf);
        // The Effect pool's second child is the dust left by the hit.
        Assert.Equal("DustEff", PoolManager.Pools["Effect"].transform.GetChild(1).name);

        Attack.BulletNumber = 0;
        Run("press F", "wait 0.5");
        // With no bullets, F spends nothing and makes no new bullet.
        Assert.Equal(0, Attack.BulletNumber);
        Assert.Equal(1, pool.childCount);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_punch_damages_the_first_target_in_reach_only_unless_multiDamage(bool multiDamage)
    {
        var boss = Find<Boss3>();
        // A copy of the boss at x 71 is also in reach from 73.
        var second = Object.Instantiate(boss, new Vector3(71, 1), Quaternion.identity);
        Attack.multiDamage = multiDamage;
        Place(73);
        Run("press G", "wait 0.2");
        Assert.Equal(80, boss.HP);
        // One punch takes the boss from 100 to 80; the copy loses the same only when multiDamage
        // is set.
        Assert.Equal(multiDamage ? 80 : 100, second.HP);
    }

    [Fact]
    public void A_bullet_that_hits_nothing_flies_the_way_the_player_faces_and_goes_back_after_its_life_time()
    {
        Run("press A", "press F", "wait 0.2");
        var bullet = PoolManager.Pools["Item"].transform.GetChild(0);
        // Facing left flips the bullet's scale and speed to −1 and −12.
        Assert.Equal(-1, bullet.localScale.x);
        Assert.Equal(-12, bullet.GetComponent<Rigidbody2D>().velocity.x);
        Run("wait 1.9");
        Assert.True(bullet.gameObject.activeSelf);
        Run("wait 0.1");
        // The bullet is still active 2.1 s after the press and gone by 2.2 s.
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void Hazards_hurt_with_a_red_tint_and_zero_health_loses_the_level_once()
    {
        Place(16);
        // The hazard at x 16 takes 10 at once, plays the hurt animation and tints red for less
        // than 0.2 s.
        Assert.Equal(90, player.Health);
        Assert.Equal("hurt", Skeleton.AnimationName);
        Assert.Equal(Color.red, Skeleton.skeleton.color);
        Run("wait 0.2");
        Assert.Equal(Color.white, Skeleton.skeleton.color);
        Run("wait 14");
        Assert.Equal(0, player.Health);
        Assert.Equal("die", Skeleton.AnimationName);
        Assert.Equal(1, Count("[event] OnLevelLose"));
        Assert.Equal(GamePlayManager.GameState.Lose, GamePlayManager.instance.state);
        Run("hold D 0.5");
        // After losing, holding D leaves x at 16.
        Assert.Equal(16, player.transform.position.x, 0.01);
    }

    /// <summary>
    /// Each case gives an x, a time there and the health lost, for example 30 over 2.1 s at x 12;
    /// the same time under a 10 s shield costs nothing more.
    /// </summary>
    [Theory]
    [InlineData(8, 0.5f, 10)]
    [InlineData(12, 2.1f, 30)]
    [InlineData(16, 2, 20)]
    [InlineData(40, 2, 10)]
    [InlineData(75, 2, 10)]
    public void Each_hazard_hurts_at_its_own_rate_and_never_through_the_shield(float x, float seconds, int damage)
    {
        // Setting the trap's angle to 0 before the 2.5 s wait gives every case the same start.
        Find<TrapLuaxoay>().angle = 0;
        Run("wait 2.5");
        Place(x);
        Run("wait " + seconds);
        Assert.Equal(100 - damage, player.Health);
        Attack.ActiveGodMode(10);
        Run("wait " + seconds);
        Assert.Equal(100 - damage, player.Health);
    }

    [Fact]
    public void A_trap_hurts_again_after_the_lava_is_left()
    {
        Find<TrapLuaxoay>().angle = 0;
        Run("wait 2.5");
        Place(12);
        Place(10);
        Place(8);
        // The three short visits cost 20 in all, so the hazard at 8 hurts again after x 10.
        Assert.Equal(80, player.Health);
    }

    [Fact]
    public void A_second_hit_within_the_tint_keeps_it_red_a_full_0_2_s()
    {
        Attack.TakeDamage(5, Vector2.zero);
        Run("wait 0.1");
        Attack.TakeDamage(5, Vector2.zero);
        Run("wait 0.14");
        // Still red 0.14 s after the second hit and white by 0.24 s, so the 0.2 s tint counts from
        // the latest hit.
        Assert.Equal(Color.red, Skeleton.skeleton.color);
        Run("wait 0.1");
        Assert.Equal(Color.white, Skeleton.skeleton.color);
    }

    [Fact]
    public void Checkpoint_sets_the_respawn_point_once_and_relife_revives_there()
    {
        Place(30);
        // The checkpoint at x 30 stores (30, 1.5) and switches off its collider, so it fires once.
        Assert.Equal(new Vector3(30, 1.5f), player.CheckPoint);
        Assert.False(GameObject.Find("CheckPoint").GetComponent<Collider2D>().enabled);
        Place(62);
        Attack.TakeDamage(100, Vector2.zero);
        Run("wait 0.1");
        Assert.Equal("win", Find<Boss3>().anim.AnimationName);
        Run("relife", "wait 0.02");
        Assert.Equal(30, player.transform.position.x, 0.01);
        // Revival is at x 30 with half the maximum health, shielded and back to Playing; the
        // shield is gone within 3 s.
        Assert.Equal(GameData.MaxHpPlayer / 2, player.Health);
        Assert.True(player.IsGodMode);
        Assert.Equal("idle", Find<Boss3>().anim.AnimationName);
        Assert.Equal(GamePlayManager.GameState.Playing, GamePlayManager.instance.state);
        Run("wait 3");
        Assert.False(player.IsGodMode);
        Place(30);
        // Coming back to the checkpoint logs its sound only once in all.
        Assert.Equal(1, Count("[sound] Checkpoint"));
    }

    [Fact]
    public void EndMap_wins_the_level_once_and_stops_play()
    {
        Place(95);
        Place(93);
        Place(95);
        // Leaving the end at 95 for 93 and coming back still gives a single win.
        Assert.Equal(1, Count("[event] OnLevelWin"));
        Assert.Equal(GamePlayManager.GameState.Win, GamePlayManager.instance.state);
        Assert.False(player.isPlaying);
    }

    [Fact]
    public void Pickups_give_shield_health_bullets_and_the_star_key()
    {
        Attack.TakeDamage(50, Vector2.zero);
        Place(21);
        // After 50 damage, the mushroom at x 21 heals 5, to 55, shows the heal effect and is
        // removed.
        Assert.Equal(55, player.Health);
        Assert.True(Attack.healthEff.activeSelf);
        Assert.False(GameObject.Find("Mushroom1") != null);
        Place(25);
        // The pickup at 25 raises the starting 10 bullets to 20.
        Assert.Equal(20, Attack.BulletNumber);
        Place(26);
        Assert.Contains("[event] OnPlayerEatStarKey ", Host.Log);
        Place(20);
        Assert.True(player.IsGodMode);
        Assert.True(Attack.ShieldEff.activeSelf);
        Run("wait 1.5");
        Assert.False(Attack.healthEff.activeSelf);
        Run("wait 8.6");
        // The shield from x 20 ends between 1.5 + 8.6 = 10.1 s and the heal effect's 1.5 s mark.
        Assert.False(player.IsGodMode);
    }

    [Fact]
    public void Mushrooms_heal_by_their_size_up_to_the_maximum()
    {
        Attack.TakeDamage(40, Vector2.zero);
        Place(21);
        Place(22);
        Place(23);
        // From 60, the mushrooms at 21, 22 and 23 heal 30 together, to 90; the one at 24 stops at
        // the maximum.
        Assert.Equal(90, player.Health);
        Place(24);
        Assert.Equal(GameData.MaxHpPlayer, player.Health);
    }

    [Fact]
    public void Bullets_are_capped_and_a_new_shield_resets_its_time()
    {
        Attack.BulletNumber = 25;
        Place(25);
        // 25 bullets plus a pickup stop at MaxBulletPlayer.
        Assert.Equal(GameData.MaxBulletPlayer, Attack.BulletNumber);
        Place(20);
        Run("wait 8");
        // A new 10 s shield 8 s into the first is still on at 9.9 s and off by 10.1 s, so it
        // restarts the time rather than adding to it.
        Attack.ActiveGodMode(10);
        Run("wait 9.9");
        Assert.True(player.IsGodMode);
        Run("wait 0.2");
        Assert.False(player.IsGodMode);
    }

    [Fact]
    public void Health_bar_is_health_over_maximum()
    {
        Attack.TakeDamage(30, Vector2.zero);
        Run("wait 0.02");
        // 30 damage leaves 70 of 100, so one step later the bar scales to 0.7.
        Assert.Equal(0.7f, Find<HealthBar>().forceGroundSprite.localScale.x, 0.001);
    }
}
