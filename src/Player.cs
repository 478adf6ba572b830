/*
 * Drives a 2D platformer character. Input methods set an input vector; Update turns it into
 * smoothed horizontal speed, wall-slide clamping, gravity and landing resets; LateUpdate then
 * hands the frame's displacement to Controller2D. Start converts jump heights and apex time into
 * gravity and jump speeds. SubHealth and AddHealth post OnPlayerHpChanged, and SubHealth starts a
 * hurt-or-die coroutine. Trigger callbacks deal damage from tagged objects behind per-source
 * cooldown flags cleared by Invoke, and record the checkpoint that Relife returns to.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Spine.Unity;

[RequireComponent(typeof(Controller2D))]
public class Player : MonoBehaviour
{
	public enum BonusType
	{
		None = 0,
		FastSpeed = 1,
		GodMode = 2,
		Magnet = 3
	}

	[Header("Moving")]
	public float moveSpeed = 3;
    public bool IsGodMode;
	float accelerationTimeAirborne = .5f;
    /// <summary>
    /// Left at zero, so on the ground SmoothDamp reaches the target speed almost at once, while in
    /// the air it takes about half a second.
    /// </summary>
    float accelerationTimeGrounded;
    /// <summary>
    /// Refilled to numberOfJumpMax on each landing; Jump decrements it.
    /// </summary>
    int numberOfJumpLeft;


	[Header("Jump")]
	public float maxJumpHeight = 3;
	public float minJumpHeight = 1;
	public float timeToJumpApex = .4f;
	public int numberOfJumpMax = 1;

	[Header("Wall Slide")]
	public Vector2 wallJumpClimb;
	public Vector2 wallJumpOff;
	public Vector2 wallLeap;
	public float wallSlideSpeedMax = 3;
	public float wallStickTime = .25f;
	/// <summary>
	/// While above zero during a wall slide, horizontal velocity is held at zero so the player
	/// stays stuck to the wall.
	/// </summary>
	float timeToWallUnstick;

    [Header("Health")]
    public int maxHealth;
    public int Health;
    /// <summary>
    /// Edge flag, true while grounded, so the landing sound, jump refill and smoke effect fire once
    /// per touchdown.
    /// </summary>
    bool isPlayedLandSound;
    public bool allowSlideWall;
    AudioSource soundFx;

    float gravity;
	float maxJumpVelocity;
	float minJumpVelocity;
	[HideInInspector]
	public Vector3 velocity;
	float velocityXSmoothing;

	[HideInInspector]
	public bool isFacingRight;
	bool wallSliding;
	int wallDirX;
    public Vector2 input;

	[HideInInspector]
	public Controller2D controller;
	private Spine.Unity.SkeletonAnimation anim;

	[SpineAnimation]
	public string spine_jump;
	[SpineAnimation]
	public string spine_run;
	[SpineAnimation]
	public string spine_idle;
	[SpineAnimation]
	public string spine_hurt;
	[SpineAnimation]
	public string spine_attack1;
	[SpineAnimation]
	public string spine_attack2;
	[SpineAnimation]
	public string spine_fire;
	[SpineAnimation]
	public string spine_die;

	[HideInInspector]
	public bool isPlaying;
	[HideInInspector]
	public Vector3 CheckPoint;

    [Header("==========Bonus========")]
    public BonusType bonus;


    Spine.AnimationState state;
    AudioSource audiosource;
    /// <summary>
    /// Set during Fire and Punch so HandleAnimation does not overwrite the attack animation until
    /// StopUpdateState runs.
    /// </summary>
    bool IsStopUpdateState;
    bool IsDie;
    bool IsHurt;
    /// <summary>
    /// Set by a Trap hit and cleared only when the player leaves a Trap or Traplua trigger, so a
    /// trap deals damage once per entry.
    /// </summary>
    bool isHurtTrap;
    bool isHurtTraplua;
    bool IsHurtEnemy;
    bool isHurtTrapSaw;

    void Awake()
    {
        controller = GetComponent<Controller2D>();
		anim = GetComponent<SkeletonAnimation>();
        audiosource = GetComponent<AudioSource>();
    }

	/// <summary>
	/// Places the player at the object named PosPlayerBegin, keeping the current z, and restores
	/// full health and the alive flags.
	/// </summary>
	public void Init()
	{
        CheckPoint = GameObject.Find ("PosPlayerBegin").transform.position;
        transform.position = new Vector3(CheckPoint.x, CheckPoint.y, transform.position.z);

        isPlaying = true;
        IsDie = false;
        IsStopUpdateState = false;
        isHurtTrap = false;

        Health = maxHealth = GameData.MaxHpPlayer;
        this.PostEvent (EventID.OnPlayerHpChanged, Health);
		this.SendMessage("DeActiveGodMode", SendMessageOptions.DontRequireReceiver);

        this.PostEvent(EventID.OnPlayerBuyItem1, 10);
	}

    void Start()
    {
		state = anim.state;
		// Derives physics from the designer values. With maxJumpHeight 3 and timeToJumpApex 0.4,
		// gravity is -6/0.16 = -37.5 and maxJumpVelocity is 37.5*0.4 = 15. With minJumpHeight 1,
		// minJumpVelocity is sqrt(75), about 8.66.
		gravity = -(2 * maxJumpHeight) / Mathf.Pow (timeToJumpApex, 2);
		maxJumpVelocity = Mathf.Abs (gravity) * timeToJumpApex;
		minJumpVelocity = Mathf.Sqrt (2 * Mathf.Abs (gravity) * minJumpHeight);
        isFacingRight = transform.localScale.x > 0;

        Health = maxHealth = GameData.MaxHpPlayer;

        numberOfJumpLeft = numberOfJumpMax;
        isPlaying = true;
        // Each OnPlayerBuyItem2 event adds its integer payload to health, capped by AddHealth.
        this.RegisterListener (EventID.OnPlayerBuyItem2, (sender, param) => OnPlayerBuyItem2((int)param));
    }

    void OnPlayerBuyItem2(int param)
    {
        AddHealth(param);
    }

    void Update()
    {
		HandleAnimation ();
        // Any contact that is not on the left counts as a right wall, so this is +1 even with no
        // wall at all; it matters only while wallSliding.
        wallDirX = (controller.collisions.left) ? -1 : 1;
        float targetVelocityX = input.x * moveSpeed;

        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);

        wallSliding = false;
        if (allowSlideWall)
        {
            // A wall slide needs side contact, no ground below and downward motion; the fall speed
            // is then capped at wallSlideSpeedMax.
            if ((controller.collisions.left || controller.collisions.right) && !controller.collisions.below && velocity.y < 0)
            {
                wallSliding = true;
                if (soundFx != null && !soundFx.isPlaying)
                {
                    soundFx.Play();
                }

                if (velocity.y < -wallSlideSpeedMax)
                {
                    velocity.y = -wallSlideSpeedMax;
                }

                if (timeToWallUnstick > 0)
                {
                    velocityXSmoothing = 0;
                    velocity.x = 0;

                    // The stick timer counts down only while input points away from the wall
                    // (input.x opposite in sign to wallDirX); any other input refills it, so the
                    // player detaches only after pushing away for wallStickTime seconds.
                    if (input.x * wallDirX < 0)
                    {
                        timeToWallUnstick -= Time.deltaTime;
                    }
                    else
                    {
                        timeToWallUnstick = wallStickTime;
                    }
                }
                else
                {
                    timeToWallUnstick = wallStickTime;
                }

            }
        }

        // Gravity is added every frame, including while grounded; LateUpdate zeroes it again after
        // the collision pass.
        velocity.y += gravity * Time.deltaTime;

        if (controller.collisions.below && !isPlayedLandSound)
        {
            isPlayedLandSound = true;
            // chạm đất, reset số lần nhảy, 
            SoundManager.instance.PlaySoundMainLand(audiosource);
            numberOfJumpLeft = numberOfJumpMax;

            EffManager.instance.CreatSmokeJumpEff(transform.position - new Vector3(0, controller.boxcollider.size.y / 2), transform.rotation);

        }
        else if (!controller.collisions.below && isPlayedLandSound)
        {
            isPlayedLandSound = false;
        }
    }

    void LateUpdate()
    {
		// Runs after Update so movement uses the velocity built this frame. Zeroing y on floor or
		// ceiling contact keeps gravity from piling up while standing and stops upward motion at a
		// ceiling.
		controller.Move (velocity * Time.deltaTime, input, false);

		if (controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
		}
    }

    void Flip()
    {
        anim.skeleton.FlipX = !anim.skeleton.FlipX;
        // Facing is read back from the skeleton flip rather than toggled separately, so the two
        // cannot disagree.
        isFacingRight = !anim.skeleton.FlipX;
    }

    public void MoveLeft()
    {
        if (GamePlayManager.instance.state != GamePlayManager.GameState.Playing)
            return;
        if (isPlaying)
        {
            // FastSpeed doubles the input magnitude; with moveSpeed 3 the target speed becomes 6
            // instead of 3.
            input = new Vector2(bonus == BonusType.FastSpeed ? -2f: -1f, input.y);
            if (isFacingRight)
            {
                Flip();
            }
        }

    }

    public void MoveRight()
    {
        if (GamePlayManager.instance.state != GamePlayManager.GameState.Playing)
            return;
        if (isPlaying)
        {
            input = new Vector2(bonus == BonusType.FastSpeed ? 2f : 1f, input.y);
            if (!isFacingRight)
            {
                Flip();
            }
        }
    }

    public void StopMove()
    {
        input = Vector2.zero;
    }

    public void FallDown()
    {
        input = new Vector2(input.x, -1);
    }

    public void Jump()
    {
        if (GamePlayManager.instance.state != GamePlayManager.GameState.Playing)
            return;
        if (!isPlaying)
        {
            return;
        }
        // Wall jumps always push away from the wall (velocity.x = -wallDirX * x). Input toward the
        // wall climbs, no input jumps off and turns the character, and input away leaps. These do
        // not use numberOfJumpLeft.
        if (wallSliding)
        {
            if (input.x * wallDirX > 0)
            {
                velocity.x = -wallDirX * wallJumpClimb.x;
                velocity.y = wallJumpClimb.y;
            }
            else if (input.x == 0)
            {
                velocity.x = -wallDirX * wallJumpOff.x;
                velocity.y = wallJumpOff.y;
                Flip();
            }
            else
            {
                velocity.x = -wallDirX * wallLeap.x;
                velocity.y = wallLeap.y;
            }
        }
        else if (numberOfJumpLeft > 0)
        {
            numberOfJumpLeft--;
            velocity.y = maxJumpVelocity;
            SoundManager.instance.PlaySoundMainJump(audiosource);
        }
    }

    /// <summary>
    /// Called on jump release for variable height: if still rising faster than minJumpVelocity, for
    /// example 15, the speed is cut to about 8.66, giving a short hop.
    /// </summary>
    public void JumpOff()
    {
        if (velocity.y > minJumpVelocity)
        {
            velocity.y = minJumpVelocity;
        }
    }

    public void SetForce(Vector2 force)
    {
        velocity = force;
    }

    public void AddForce(Vector2 force)
    {
        velocity += (Vector3)force;
    }

    public void Relife()
    {
        this.SendMessage("DeActiveGodMode", SendMessageOptions.DontRequireReceiver);
        StopAllCoroutines();
        isPlaying = true;
		IsHurt = false;
        IsHurtEnemy = false;
        isHurtTrap = false;
        isHurtTraplua = false;
        isHurtTrapSaw = false;

        // Respawns at half of maxHealth using integer division, e.g. 100 gives 50 and 5 gives 2.
        // The player is moved to the last recorded CheckPoint.
        Health = maxHealth /2;
        IsDie = false;
        IsStopUpdateState = false;
        isHurtTrap = false;

        this.PostEvent(EventID.OnPlayerRelife);
        this.PostEvent(EventID.OnPlayerHpChanged, Health);
        transform.position = CheckPoint;
    }

    public void RunAnimJump()
    {
        state.SetAnimation(0, spine_jump, false);
    }


    void HandleAnimation()
    {
		Spine.AnimationState currentState = anim.state;

		// Skipped during attacks, after death and when not playing, so those animations are left
		// to finish.
		if (IsStopUpdateState || IsDie || !isPlaying)
			return;

        bool isMoveInput = Mathf.Abs(input.x) > 0;
        bool isOnGround = controller.collisions.below;
        // Each branch compares the current animation name so an animation is not restarted every
        // frame.
        if (!isOnGround && anim.AnimationName != "jump")
        {
            RunAnimJump();
        }

        if (isOnGround && isMoveInput && anim.AnimationName != "run")
        {
			IsHurt = false;
			currentState.SetAnimation (0, spine_run, true);
        }

        if (isOnGround && !isMoveInput && anim.AnimationName != "idle")
        {
			// Keeps the hurt animation playing when standing still; moving on the ground clears
			// IsHurt and switches to run.
			if(!IsHurt)
				currentState.SetAnimation(0, spine_idle,true);
        }
    }

    public void Fire()
    {
        if (GamePlayManager.instance.state != GamePlayManager.GameState.Playing)
            return;
        if (!isPlaying)
        {
            return;
        }

		IsStopUpdateState = true;
        StopMove();
		state.SetAnimation(0, spine_fire, false);
		// Animation updates stay suppressed for exactly the length of the fire animation; Punch
		// uses a fixed 0.6 seconds instead.
		Invoke("StopUpdateState",state.GetCurrent(0).animation.duration);
    }

    public void Punch()
    {
        if (GamePlayManager.instance.state != GamePlayManager.GameState.Playing)
            return;
        if (!isPlaying)
        {
            return;
        }
		IsStopUpdateState = true;
        StopMove();
		state.SetAnimation(0, spine_attack2, false);
		Invoke ("StopUpdateState", 0.6f);
    }

	void StopUpdateState()
	{
		IsStopUpdateState = false;

		// Also resets the tint, clearing any red left by ShowHurtEff.
		anim.skeleton.SetColor (Color.white);
	}

	IEnumerator Hurt()
	{
		// A living player who is not already hurt plays the hurt animation and stays marked hurt
		// for its duration. The first time health reaches zero or below, the player is marked
		// dead, the die animation plays and OnLevelLose is posted once.
		if (Health > 0 && !IsDie && !IsHurt)
		{
			IsHurt = true;
			state.SetAnimation(0, spine_hurt, false);
			yield return new WaitForSeconds (state.GetCurrent (0).animation.duration);

            IsHurt = false;
        } else if (Health <= 0 && !IsDie)
        {
			IsDie = true;
			state.SetAnimation(0, spine_die, false);
			this.PostEvent (EventID.OnLevelLose);
		}
	}

	void ShowHurtEff()
	{
		anim.skeleton.SetColor (Color.red);
		// Cancelling the pending call restarts the 0.2 second red flash on rapid repeated hits
		// instead of ending it early.
		CancelInvoke ("CloseHurtEff");
		Invoke ("CloseHurtEff", 0.2f);
	}

	void CloseHurtEff()
	{
		anim.skeleton.SetColor (Color.white);
	}

    public void SubHealth(int damage)
    {
        // Health is not clamped here, so it can fall below zero; Hurt treats any value at or below
        // zero as death.
        Health -= damage;

        this.PostEvent (EventID.OnPlayerHpChanged, Health);

		ShowHurtEff ();

        StartCoroutine(Hurt());
    }

    public void AddHealth(int value)
    {
        Health += value;
        // Capped at GameData.MaxHpPlayer: with a cap of 100, 95 plus 10 gives 100.
        Health = Health >= GameData.MaxHpPlayer ? GameData.MaxHpPlayer : Health;
        this.PostEvent(EventID.OnPlayerHpChanged, Health);
    }

	public void AddForceHurt(int force)
	{
		// Knockback always pushes opposite to the facing direction, whichever side the hit came
		// from.
		if (isFacingRight) {
			AddForce (new Vector2 (-force, 0));
		} else {
			AddForce (new Vector2 (force, 0));
		}
	}



	void OnTriggerEnter2D(Collider2D other)
	{
        if (!isPlaying || IsDie)
            return;

        if (other.tag.Equals("Trap") && !IsGodMode)
        {
            // A trap replaces the whole velocity with an upward bounce. The sound plays on every
            // contact, but damage is applied only once until the player exits.
            SetForce(new Vector2(0, 13));
            SoundManager.instance.PlaySoundMainHurt(audiosource);

            if (!isHurtTrap)
            {
                isHurtTrap = true;
                SubHealth(10);
            }
        }

        if (other.tag.Equals("CheckPoint"))
        {
            SoundManager.instance.PlaySoundCheckpoint(audiosource);

            // Disabling the collider makes each checkpoint fire only once; the respawn point is
            // one unit above it.
            other.GetComponent<Collider2D>().enabled = false;

            CheckPoint = other.transform.position + new Vector3(0, 1, 0);
        }

        if (other.tag.Equals("EndMap"))
        {
            SoundManager.instance.PlaySoundCheckpoint(audiosource);
            // The end trigger is disabled so OnLevelWin is posted once.
            other.GetComponent<Collider2D>().enabled = false;
            this.PostEvent(EventID.OnLevelWin);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (!isPlaying || IsDie)
            return;
        if (other.tag.Equals("Trap") || other.tag.Equals("Traplua"))
        {
            DeHurtTrap();
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!isPlaying || IsDie)
            return;
        if (other.tag.Equals("Trap") && !IsGodMode)
        {
            SetForce(new Vector2(0, 13));
            SoundManager.instance.PlaySoundMainHurt(audiosource);

            if (!isHurtTrap)
            {
                isHurtTrap = true;
                SubHealth(10);
            }
        }

        // Lava-tagged triggers deal 10 damage once per second while the player stays inside.
        // Setting isHurtTrap here means a Trap touched at the same time deals no damage until an
        // exit clears it.
        if (other.tag.Equals("Traplua") && !isHurtTraplua)
        {
            if (!IsGodMode)
            {
                SubHealth(10);
                isHurtTraplua = true;
                Invoke("DeHurtTraplua", 1f);
            }

            SoundManager.instance.PlaySoundMainHurt(audiosource);
            isHurtTrap = true;
        }

        if (other.tag.Equals("TrapSaw") && !isHurtTrapSaw && !IsGodMode)
        {

            SoundManager.instance.PlaySoundMainHurt(audiosource);

            isHurtTrapSaw = true;
            SubHealth(10);
            Invoke("DeHurtTrapSaw", 1.5f);
        }

        // Boss and Enemy share IsHurtEnemy, so a hit from either starts a cooldown for both: 1.2
        // seconds after a boss hit and 1.5 seconds after an enemy hit.
        if (other.tag.Equals("Boss") && !IsHurtEnemy && !IsGodMode)
        {
            SoundManager.instance.PlaySoundMainHurt(audiosource);

            IsHurtEnemy = true;
            SubHealth(5);
            Invoke("DeHurtEnemy", 1.2f);
        }

        if (other.tag.Equals("Enemy") && !IsHurtEnemy && !IsGodMode)
        {
            SoundManager.instance.PlaySoundMainHurt(audiosource);

            IsHurtEnemy = true;
            SubHealth(5);
            Invoke("DeHurtEnemy", 1.5f);
        }
    }

    void DeHurtTrap()
    {
        isHurtTrap = false;
    }

    void DeHurtTraplua()
    {
        isHurtTraplua = false;
    }

    void DeHurtTrapSaw()
    {
        isHurtTrapSaw = false;
    }

	void DeHurtEnemy()
	{
		IsHurtEnemy = false;
	}

}
