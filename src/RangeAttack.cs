/*
 * Fires a new bullet after a delay on a cooldown. The bullet is instantiated and its direction is
 * taken from the sign of this object's x scale.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class RangeAttack : MonoBehaviour
{
    public Transform FirePoint;
    public GameObject BuletPrefab;
    public float BulletSpeed;
    public float fireDelay;
    public float fireRate;
    /// <summary>
    /// Fire sets this to Time.time plus fireRate; shots before then are refused.
    /// </summary>
    private float nextFire;
    void Start()
    {
       
    }

    public bool Fire()
    {
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            // Returns true once the shot is scheduled, before the bullet exists.
            StartCoroutine(DelayAttack(fireDelay));
            return true;
        }
        return false;

    }

    IEnumerator DelayAttack(float time)
    {
        yield return new WaitForSeconds(time);
        // Direction is read after the delay; a zero or negative x scale counts as left.
        int dir = transform.localScale.x > 0 ? 1 : -1;
        // Uses the prefab's own rotation, not FirePoint's, and needs a Rigidbody2D on the prefab
        // for the next line.
        GameObject bullet = Instantiate(BuletPrefab, FirePoint.position, BuletPrefab.transform.rotation);
        // Facing is the bullet's x scale.
        bullet.transform.localScale = new Vector3(dir, 1, 1);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(BulletSpeed * dir, 0);

    }
}
