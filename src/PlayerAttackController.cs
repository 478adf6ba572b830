/*
 * Drives the player's combat and pickups: punches, ranged shots, incoming damage, a timed god mode
 * and bonus items collected by trigger. Input calls MeleeAttack or RangeAttack. Each is gated by
 * player.isPlaying and a timestamp cooldown, and the real work is deferred to a coroutine: a
 * circle hit test for punches, a pooled bullet for shots. ActiveGodMode sets the player's flag,
 * shows the shield and starts a countdown that Update runs down. While the flag is set, TakeDamage
 * ignores hits. Every change to the bullet count is posted as OnPlayerBulletChanged so listeners
 * can show it.
 */
using System;
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class PlayerAttackController : MonoBehaviour, ICanTakeDamage
{
    [Header("Shield Eff")]
    public GameObject ShieldEff;

    [Header("Option")]
    public bool allowMeleeAttack;
    public bool allowRangeAttack;
    public GameObject HurtEffect;
    protected Player player;
    [Header("Option Fire")]
    public int BulletNumber;
    public Transform FirePoint;
    public GameObject BuletPrefab;
    public float BulletSpeed;
    public float fireDelay;
    public float fireRate;
    /// <summary>
    /// Earliest time the next shot is accepted; for example, with fireRate 0.5, a shot at time 10
    /// blocks shots until after 10.5.
    /// </summary>
    private float nextFire;

    [Tooltip("What layers should be hit")]
    [Header("Option Punch")]
    public LayerMask CollisionMask;
    [Tooltip("Hit more than one enemy at the same time")]
    public bool multiDamage;

    [HideInInspector]
    public int damageToGive;

    [Tooltip("Apply the force to enemy if they are hit, only for Rigidbody object")]
    public Vector2 pushObject;


    public Transform MeleePoint;

    /// <summary>
    /// Radius of the punch hit circle around MeleePoint, also drawn as the gizmo.
    /// </summary>
    public float areaSize;

    public float attackRate = 0.2f;
    [Tooltip("Check target in range after a delay time, useful to sync the right attack time of the animation")]
    public float attackAfterTime = 0.15f;
    private float nextAttack;

    [Header("Health Eff")]
    public GameObject healthEff;
    private AudioSource audiosource;
    private void Awake()
    {
        audiosource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        player = GetComponent<Player>();
        damageToGive = GameData.Punch_PlayerDamage;
        // The int payload of OnPlayerBuyItem1 is the number of bullets to add.
        this.RegisterListener(EventID.OnPlayerBuyItem1, (sender, param) => OnPlayerBuyItem1((int)param));
        this.RegisterListener(EventID.OnPlayerRelife, (sender, param) => OnPlayerRelife());
    }

    private void OnPlayerRelife()
    {
        ActiveGodMode(3);
    }

    private float TimeCurrentActiveGodMode;
    /// <summary>
    /// Seconds of god mode left. It only counts down while IsGodMode is set, and ActiveGodMode
    /// overwrites it.
    /// </summary>
    private float TimeGodMode = 15;
    private void Update()
    {
        // Returning here also pauses the god mode countdown while the player is not playing.
        if (!player.isPlaying) return;
        if (player.IsGodMode)
        {
            TimeGodMode -= Time.deltaTime;
            if (TimeGodMode <= 0)
            {
                DeActiveGodMode();
            }
        }
    }


    void OnPlayerBuyItem1(int param)
    {
        AddBullet(param);
    }

    public void MeleeAttack()
    {
        if (!player.isPlaying) return;
        // Short-circuit means Attack, and its cooldown, only runs when melee is allowed; the punch
        // itself happens inside Attack.
        if (allowMeleeAttack && Attack())
        {
        }
    }

    public bool Attack()
    {
        if (!player.isPlaying) return false;
        // Strict comparison against nextAttack; with attackRate 0.2, a punch at 3.0 blocks punches
        // until after 3.2.
        if (Time.time > nextAttack)
        {
            SoundManager.instance.PlaySoundMainPunch(audiosource);
            nextAttack = Time.time + attackRate;
            // The punch animation starts now, but targets are checked only after attackAfterTime.
            StartCoroutine(CheckTargetCo(attackAfterTime));
            player.Punch();
            return true;
        }
        return false;
    }

    IEnumerator CheckTargetCo(float delay)
    {
        yield return new WaitForSeconds(delay);
        // A zero direction and zero distance make this an overlap test of a circle of radius
        // areaSize at MeleePoint, limited to CollisionMask.
        var hits = Physics2D.CircleCastAll(MeleePoint.position, areaSize, Vector2.zero, 0, CollisionMask);
        if (hits == null) yield break;

        foreach (RaycastHit2D hit in hits)
        {
            // Colliders without ICanTakeDamage are skipped and do not count as the single allowed
            // hit.
            var damage = (ICanTakeDamage)hit.collider.gameObject.GetComponent(typeof(ICanTakeDamage));
            if (damage == null) continue;
            damage.TakeDamage(damageToGive, Vector2.zero);

            // Without multiDamage, only the first damageable collider in the cast results is hit.
            if (multiDamage == false)
            {
                break;
            }
        }
    }

    public void RangeAttack()
    {
        if (!player.isPlaying) return;
        // Fire is reached only when ranged attacks are allowed and ammo remains, so no cooldown is
        // spent otherwise; the sound plays only when Fire accepts.
        if (allowRangeAttack && BulletNumber > 0 && Fire())
        {
            SoundManager.instance.PlaySoundMainFire(audiosource);
        }

    }

    /// <summary>
    /// Checks only the cooldown; the permission and ammo checks are in RangeAttack.
    /// </summary>
    public bool Fire()
    {
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            StartCoroutine(DelayFire(fireDelay));
            return true;
        }
        return false;
    }

    IEnumerator DelayFire(float time)
    {
        // The animation and ammo decrement happen at once. The bullet appears after the delay, and
        // its direction is read then, so facing at spawn time wins.
        player.Fire();
        BulletNumber--;
        this.PostEvent(EventID.OnPlayerBulletChanged, BulletNumber);
        yield return new WaitForSeconds(time);
        int dir = player.isFacingRight ? 1 : -1;
        // Taken from the "Item" pool at FirePoint with the player's rotation, then given a purely
        // horizontal velocity.
        BulletPlayer bullet = PoolManager.Pools["Item"].Spawn(BuletPrefab.transform, FirePoint.position, transform.rotation).GetComponent<BulletPlayer>();
        bullet.Init(new Vector2(BulletSpeed * dir, 0), dir);
    }
    public void TakeDamage(int damage, Vector2 force)
    {
        // Damage is ignored in god mode or when not playing; force is never used here.
        if (player.IsGodMode || !player.isPlaying) return; //kiem tra Isinvincile la dang trong trang thai bat tu
        SoundManager.instance.PlaySoundMainHurt(audiosource);
        player.SubHealth(damage); //tru mau
    }

    /// <summary>
    /// Each tag is checked independently, so one collider could match only one of these blocks.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("ItemBounus_Shield"))
        {
            // A shield gives 10 seconds of god mode and the item is destroyed.
            ActiveGodMode(10);
            SoundManager.instance.PlaySoundItemBonus(audiosource);
            Destroy(other.gameObject);
        }
        if(other.tag.Equals("ItemBounus_Mushroom1") ||
            other.tag.Equals("ItemBounus_Mushroom2")||
            other.tag.Equals("ItemBounus_Mushroom3")||
            other.tag.Equals("ItemBounus_Mushroom4"))
        {
            SoundManager.instance.PlaySoundItemBonus(audiosource);
            ShowHealthEff();

            // Mushrooms 1 to 4 heal 5, 10, 15 and 20.
            if (other.tag.Equals("ItemBounus_Mushroom1")) // +train Mau
                AddHealth(5);
            if (other.tag.Equals("ItemBounus_Mushroom2")) // +train Mau
                AddHealth(10);
            if (other.tag.Equals("ItemBounus_Mushroom3")) // +train Mau
                AddHealth(15);
            if (other.tag.Equals("ItemBounus_Mushroom4")) // +train Mau
                AddHealth(20);
            // Mushrooms are deactivated rather than destroyed.
            other.gameObject.SetActive(false);
        }

        if (other.tag.Equals("ItemBounus_Bullet"))
        {
            SoundManager.instance.PlaySoundItemBonus(audiosource);
            AddBullet(10);
            Destroy(other.gameObject);
        }

        if (other.tag.Equals("ItemBounus_StarKey"))
        {
            // A star key only posts an event and plays no sound.
            this.PostEvent(EventID.OnPlayerEatStarKey);
            Destroy(other.gameObject);
        }
    }

    public void ActiveGodMode(int timegod)
    {
        player.IsGodMode = true;
        ShieldEff.SetActive(true);
        // This replaces the remaining time rather than adding to it, so a relife's 3 seconds can
        // shorten a longer shield.
        TimeGodMode = timegod;
    }

    void DeActiveGodMode()
    {
        ShieldEff.SetActive(false);
        player.IsGodMode = false;
    }


    void ShowHealthEff()
    {
        healthEff.SetActive(true);
        // Cancelling first restarts the 1.5 second timer when health is picked up again.
        CancelInvoke("CloseHealthEff");
        Invoke("CloseHealthEff", 1.5f);
    }

    void CloseHealthEff()
    {
        healthEff.SetActive(false);
    }



    void AddBullet(int amount)
    {
        BulletNumber += amount;
        // Clamp example: with a max of 30, 25 plus 10 gives 35, stored as 30.
        BulletNumber = BulletNumber >= GameData.MaxBulletPlayer ? GameData.MaxBulletPlayer : BulletNumber;
        this.PostEvent(EventID.OnPlayerBulletChanged, BulletNumber);
    }

    void AddHealth(int value)
    {
        player.AddHealth(value);
    }

    private void OnDrawGizmos()
    {
        if (MeleePoint == null)
            return;

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(MeleePoint.position, areaSize);
    }

}
