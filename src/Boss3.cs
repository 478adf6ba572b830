/*
 * Runs a boss that turns to face the player, attacks in a loop while the player is right of
 * MinAttack, and dies once HP reaches zero. Update starts or stops the attack coroutine. Each
 * Attack plays Attack1 and then starts the next Attack. Spine's fire event reaches HandleEvent,
 * which spawns pooled bullets. After MaxThrowToUseSkill straight shots, HandleEvent replaces the
 * loop with Attack2, which sets isSkill so the next fire event throws three arcing bullets before
 * the normal loop resumes. Player bullets and TakeDamage both go through Hit. On death the boss
 * plays Die, drops coins, enables MovePlatform and destroys itself. It also reacts to level-lose
 * and relife events.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using PathologicalGames;

public class Boss3 : MonoBehaviour, ICanTakeDamage
{
	[SpineAnimation]
	public string Attack1;
	[SpineAnimation]
	public string AttackSkill;

	[SpineAnimation]
	public string Idle;
    [SpineAnimation]
    public string Hurt;
    [SpineAnimation]
    public string Die;
	[SpineAnimation]
	public string Win;
    public int HP;
    public Transform HealthBar;
    public SkeletonAnimation anim;
    public int MaxThrowToUseSkill;
    public Transform BulletPrefab;
    public Transform BulletCreat;
    public float TimeDelayShot = 3.0f;

    public GameObject MovePlatform;
    Transform Player;
    /// <summary>
    /// The starting HP, captured in Start and used to scale the health bar.
    /// </summary>
    int MaxHP;

    [SpineEvent]
    public string FireEvent = "shoot";

    public Transform MinAttack;

    bool isAttack = false;
    bool isDie = false;

    /// <summary>
    /// Counts straight-shot fire events since the last skill. It resets to 0 when the skill
    /// triggers.
    /// </summary>
    int CountThrow = 0;
    float TimeWaitSkill = 0;
    bool isSkill = false;
    /// <summary>
    /// Handle of the latest attack coroutine. Each Attack or Attack2 overwrites it with the one it
    /// chains to, so StopCoroutine(attack) stops the live one.
    /// </summary>
    Coroutine attack;
    /// <summary>
    /// These delegates are kept so that OnDestroy removes the same instances that Start registered.
    /// </summary>
    System.Action<object, object> onPlayerDie, onPlayerRelife;

    void Start()
    {
        Player = GamePlayManager.instance.Player.transform;
        anim.state.Event += HandleEvent;

        MaxHP = HP;

        this.RegisterListener(EventID.OnLevelLose, onPlayerDie = (sender, param) => OnPlayerDie());
		this.RegisterListener(EventID.OnPlayerRelife, onPlayerRelife = (sender, param) => OnPlayerRelife());
    }

    void Update()
    {
        // flipX is true when the player is to the right. HandleEvent reads it to choose the bullet
        // direction.
        if (Player.transform.position.x > transform.position.x)
        {
            anim.skeleton.flipX = true;
        }
        else
        {
            anim.skeleton.flipX = false;
        }

        // isAttack makes the loop start only once when the player crosses MinAttack and stop once
        // when they cross back. A player exactly at MinAttack's x changes nothing.
        if (Player.position.x > MinAttack.transform.position.x && !isAttack)
        {
            isAttack = true;
            if (attack != null) StopCoroutine(attack);
            attack = StartCoroutine(Attack(2.0f));
        }
        else if (Player.position.x < MinAttack.transform.position.x && isAttack)
        {
            isAttack = false;
            if (attack != null) StopCoroutine(attack);
        }

        // The death check runs here rather than in Hit, so BossDie fires once, in the first frame
        // after HP drops to zero or below.
        if (HP <= 0 && !isDie)
        {
            isDie = true;
            BossDie();
        }
    }

	void OnDestroy()
	{
		this.RemoveListener(EventID.OnLevelLose, onPlayerDie);
		this.RemoveListener(EventID.OnPlayerRelife, onPlayerRelife);
	}

	void OnPlayerDie()
	{
		GoogleAnalyticManager.Instance.ReportEvent(EventCategory.LevelFailBOSS, "LevelFailBOSS 3");
		// Attack chains itself through new coroutines, so all of them are stopped.
		StopAllCoroutines();
		// Setting isAttack true keeps Update from restarting the loop while the player is dead.
		// OnPlayerRelife clears it so the loop can start again.
		isAttack = true;
		anim.state.SetAnimation(0, Win, loop: true);
	}

	void OnPlayerRelife()
	{
		anim.state.SetAnimation(0, Idle, loop: true);
		isAttack = false;
	}


    void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == FireEvent)
        {
            LogCustom.Info("Boss2 Throw");
            CountThrow++;
            // flip is +1 when facing right, so bullets head toward the player. The straight shot
            // moves at 450 horizontally.
            float flip = anim.skeleton.flipX ? 1 : -1;
            Vector3 pos = BulletCreat.position;
            if (!isSkill)
            {
                BulletBoss3 bullet = PoolManager.Pools["Boss3Bullet"].Spawn(BulletPrefab, pos, Quaternion.identity).GetComponent<BulletBoss3>();

                bullet.Init(new Vector2(450 * flip, 0), 0);

                // The shot that brings CountThrow up to MaxThrowToUseSkill is still fired. For
                // example, with 3, the third shot goes out, then the loop is replaced by Attack2
                // and the count resets.
                if (CountThrow == MaxThrowToUseSkill)
                {
                    LogCustom.Info("Boss 2 Use Skill");

                    StopCoroutine(attack);
                    anim.state.SetAnimation(0, Idle, true);
                    attack = StartCoroutine(Attack2());

                    TimeWaitSkill = 3.0f;
                    CountThrow = 0;
                }
            }
            else
            {
                isSkill = false;
                // A single random shift from 0 to 249 is added to all three bullets, so they stay
                // 150 apart. With plusX 50, the x speeds are 150, 300 and 450 times flip, each
                // with 300 upward.
                int plusX = Random.Range(0, 250);
                BulletBoss3 bullet1 = PoolManager.Pools["Boss3Bullet"].Spawn(BulletPrefab, pos, Quaternion.identity).GetComponent<BulletBoss3>();
                bullet1.Init(new Vector2((100 + plusX) * flip, 300), 2);

                BulletBoss3 bullet2 = PoolManager.Pools["Boss3Bullet"].Spawn(BulletPrefab, pos, Quaternion.identity).GetComponent<BulletBoss3>();
                bullet2.Init(new Vector2((250 + plusX) * flip, 300), 2);

                BulletBoss3 bullet3 = PoolManager.Pools["Boss3Bullet"].Spawn(BulletPrefab, pos, Quaternion.identity).GetComponent<BulletBoss3>();
                bullet3.Init(new Vector2((400 + plusX) * flip, 300), 2);
            }
        }
    }

    IEnumerator Attack(float delay)
    {
        if (HP <= 0)
        {
            StopAllCoroutines();
        }
        yield return new WaitForSeconds(delay);

        anim.state.SetAnimation(0, Attack1, loop: false);

        // Waits for the whole clip plus half a second, then returns to Idle and chains a new
        // Attack with a 0.5 s lead-in.
        yield return new WaitForSeconds(anim.state.GetCurrent(0).animation.duration + 0.5f);

        anim.state.SetAnimation(0, Idle, loop: true);
        attack = StartCoroutine(Attack(0.5f));
    }

    IEnumerator Attack2()
    {
        if (HP <= 0)
        {
            StopAllCoroutines();
        }
        // isSkill is set before the skill animation starts, so that animation's fire event takes
        // the triple-throw branch in HandleEvent.
        isSkill = true;

        yield return new WaitForSeconds(1);

        anim.state.SetAnimation(0, AttackSkill, loop: false);

        yield return new WaitForSeconds(anim.state.GetCurrent(0).animation.duration + 0.5f);

        anim.state.SetAnimation(0, Idle, loop: true);
        attack = StartCoroutine(Attack(2.0f));
    }

    void Hit(int damage)
    {
        if (HP <= 0)
        {
            return;
        }
        HP -= damage;
        HealthBar.gameObject.SetActive(true);
        // The bar's x scale is the HP fraction, so 30 of 100 HP gives 0.3.
        HealthBar.transform.localScale = new Vector3((float)HP / MaxHP, 0.8f, 1);
        // Restarting the invoke keeps the bar visible until one second after the latest hit.
        CancelInvoke("CloseHealthBar");
        Invoke("CloseHealthBar", 1);
        StartCoroutine(HurtEff());
    }

    void BossDie()
    {
		GoogleAnalyticManager.Instance.ReportEvent(EventCategory.LevelPassedBOSS, "LevelPassedBOSS 3");
        isDie = true;
        GetComponent<Collider2D>().enabled = false;
        // This cancels the pending CloseHealthBar. StopAllCoroutines then ends the attack chain
        // and any red flash still running.
        CancelInvoke();
        StopAllCoroutines();
        anim.state.SetAnimation(0, Die, loop: false);
        // The two-second delay lets the Die animation play before the boss object is removed.
        Invoke("NextDoor", 2);
    }

    void NextDoor()
    {
        for (int i = 0; i < 10; i++)
        {
            // Each of the 10 coins gets its own launch vector. The integer Random.Range excludes
            // its maximum, so x falls in -100..99 and y in 100..299.
            ItemManager.instance.CreatCoinBonus(transform.position, Quaternion.identity, new Vector2(Random.Range(-100, 100), Random.Range(100, 300)));
        }
        MovePlatform.SetActive(true);
        Destroy(gameObject);
    }

    IEnumerator HurtEff()
    {
        // Tints the skeleton red for 0.1 s as hit feedback.
        anim.skeleton.SetColor(Color.red);
        yield return new WaitForSeconds(0.1f);
        anim.skeleton.SetColor(Color.white);
    }

    void CloseHealthBar()
    {
        HealthBar.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("BulletPlayer"))
        {
            EffManager.instance.CreatDustEff(other.transform.position, Quaternion.identity);
            other.GetComponent<BulletPlayer>().MyDespawn();
            Hit(GameData.Bullet_PlayerDamage);
        }
    }

    #region ICanTakeDamage implementation
    public void TakeDamage(int damage, Vector2 force)
    {
        if (HP <= 0)
        {
            return;
        }
        Hit(damage);
    }
    #endregion
}
