/*
 * Drives a pooled boss projectile. Init restores its opacity, launches it with a force and
 * gravity, and schedules Kill after TimeLife. Hitting a Player deals 10 damage and a Trap despawns
 * it at once. StaticEnvironment spawns smoke and despawns it after a short delay. Despawn returns
 * it to the Boss3Bullet pool.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BulletBoss3 : MonoBehaviour
{
    private Rigidbody2D rid;
    private Collider2D coll;

	public Transform SmokeEff;

    public float TimeLife;
    private bool isDestroy;

    private void Awake()
    {
        rid = GetComponent<Rigidbody2D>();
    }
	// Use this for initialization
	public void Init (Vector2 force, float gravity)
	{
	    // A zero duration applies full opacity at once, undoing any fade from an earlier use of
	    // this pooled instance.
	    GetComponent<SpriteRenderer>().material.DOColor(new Color(1f,1f,1f,1f), 0f);
        isDestroy = false;
        rid.gravityScale = gravity;
        // Clearing velocity first stops a reused instance from keeping speed from its last flight.
        rid.velocity = Vector2.zero;
        rid.AddForce(force);
        Invoke("Kill", TimeLife);
	}

    void Kill()
    {
        Despawn();
    }

	void OnTriggerEnter2D(Collider2D other)
	{
	    if (other.tag.Equals("Player") && !isDestroy)
	    {
            CancelInvoke("Kill");
            other.GetComponent<ICanTakeDamage>().TakeDamage(10, Vector2.zero);
            Despawn();
            
	    }
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.tag.Equals ("Trap")&&!isDestroy) {
			CancelInvoke ("Kill");
			Despawn ();
		} else if (other.gameObject.layer == LayerMask.NameToLayer ("StaticEnvironment")&&!isDestroy) {
			CancelInvoke ("Kill");
			// Set before the delayed despawn so collisions during the 0.2 to 0.3 second wait are
			// ignored.
			isDestroy = true;
			if (other.gameObject.tag.Equals ("Wall")) {
				Invoke ("Despawn", 0.2f);
				SpawnSmoke (1);
			} else {
				SpawnSmoke (0);
				Invoke ("Despawn", 0.3f);
			}
		}
	}

	void Fade()
	{
		GetComponent<SpriteRenderer> ().material.DOColor (new Color (1f, 1f, 1f, 0f), 1f);
	}

	void Despawn()
    {
		PoolManager.Pools["Boss3Bullet"].Despawn(transform, PoolManager.Pools["Boss3Bullet"].transform);
    }

	void SpawnSmoke(int index)
	{
		var smoke = PoolManager.Pools ["Boss3Bullet"].Spawn (SmokeEff, PoolManager.Pools["Boss3Bullet"].transform);
		// Walls pass index 1 and use the second child, turned -90 degrees; other surfaces use the
		// first child.
		smoke.transform.position = transform.GetChild(index).position;
		if(index == 1)
		smoke.transform.rotation = Quaternion.Euler (0f, 0f, -90f);

	}
}
