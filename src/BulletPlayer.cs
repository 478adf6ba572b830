using PathologicalGames;
using UnityEngine;

/// <summary>
/// The player's bullet, spawned from the "Item" pool; it goes back there when it hits, or after its
/// life time when it hits nothing.
/// </summary>
public class BulletPlayer : MonoBehaviour
{
    public float TimeLife = 2;

    public void Init(Vector2 velocity, int dir)
    {
        transform.localScale = new Vector3(dir, 1, 1);
        GetComponent<Rigidbody2D>().velocity = velocity;
        Invoke("MyDespawn", TimeLife);
    }

    public void MyDespawn()
    {
        // Cancel the pending despawn so it cannot return this instance after it is reused.
        CancelInvoke("MyDespawn");
        PoolManager.Pools["Item"].Despawn(transform, PoolManager.Pools["Item"].transform);
    }
}
