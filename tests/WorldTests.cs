/*
 * Runs timed checks on level objects: the swinging trap's angle schedule, the shadow skeleton's
 * colour, the ranged attack's delay, bullet direction and cooldown, and the IsSameOrSubclassOf
 * type check on the player.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class WorldTests : LevelTest
{
    [Fact]
    public void Swinging_trap_swings_between_minus_and_plus_angle_pausing_at_each_end()
    {
        var trap = Find<TrapLuaxoay>().transform;
        // Euler z lies in 0 to 360, so values above 180 are shifted down. For example, 330 becomes
        // -30, matching the signed angles asserted.
        float Angle() => trap.rotation.eulerAngles.z > 180 ? trap.rotation.eulerAngles.z - 360 : trap.rotation.eulerAngles.z;
        // The trap holds -30 from 1.12 to 1.32 seconds, passes 0 at 1.84 and reaches 30 at 2.34.
        // It holds there through 2.54 and has started back by 2.64.
        Run("wait 1.12");
        Assert.Equal(-30, Angle(), 0.01);
        Run("wait 0.2");
        Assert.Equal(-30, Angle(), 0.01);
        Run("wait 0.52");
        Assert.Equal(0, Angle(), 0.01);
        Run("wait 0.5");
        Assert.Equal(30, Angle(), 0.01);
        Run("wait 0.2");
        Assert.Equal(30, Angle(), 0.01);
        Run("wait 0.1");
        Assert.True(Angle() < 30);
    }

    [Fact]
    public void Shadow_draws_its_skeleton_black()
    {
        Assert.Equal(Color.black, Find<ShadowMain>().GetComponent<SkeletonAnimation>().skeleton.color);
    }

    [Fact]
    public void Ranged_attack_fires_after_its_delay_a_bullet_facing_the_way_of_its_x_scale_once_a_cooldown()
    {
        var range = Find<RangeAttack>();
        Run("enemyfire", "wait 0.28");
        Assert.Null(GameObject.Find("Arrow"));
        // The arrow appears between 0.28 and 0.32 seconds after the fire command.
        Run("wait 0.04");
        var arrow = GameObject.Find("Arrow");
        Assert.Equal(new Vector3(-1, 1, 1).x, arrow.transform.localScale.x);
        Assert.Equal(1, arrow.transform.localScale.y);
        // An x scale of -1 gives a leftward speed of -6.
        Assert.Equal(-6, arrow.GetComponent<Rigidbody2D>().velocity.x);
        // Fire returns false during the cooldown and true again 0.7 seconds later.
        Assert.False(range.Fire());
        Run("wait 0.7");
        Assert.True(range.Fire());
    }

    [Fact]
    public void IsSameOrSubclassOf_is_true_for_the_components_own_type_and_its_bases_only()
    {
        Assert.True(player.IsSameOrSubclassOf<Player>());
        Assert.True(player.IsSameOrSubclassOf<MonoBehaviour>());
        Assert.False(player.IsSameOrSubclassOf<Boss3>());
    }
}
