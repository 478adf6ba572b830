/*
 * Spawns coins and the two bonus prefabs from the "Item" pool, through the instance that Awake
 * stores.
 */
using PathologicalGames;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public static ItemManager instance;
    public Transform Coin;
    public Transform BoxBonus;
    public Transform StatueBonus;

    void Awake()
    {
        instance = this;
    }

    public void CreatCoinBonus(Vector3 position, Quaternion rotation, Vector2 force)
    {
        Transform coin = PoolManager.Pools["Item"].Spawn(Coin, position, rotation);
        // The coin prefab must carry a Rigidbody2D, or GetComponent gives null and the push
        // throws.
        coin.GetComponent<Rigidbody2D>().AddForce(force);
    }

    public Transform CreatBoxBonus(GameObject marker, Vector3 position, Quaternion rotation)
    {
        return PoolManager.Pools["Item"].Spawn(BoxBonus, position, rotation);
    }

    public Transform CreatStatueBonus(GameObject marker, Vector3 position, Quaternion rotation)
    {
        return PoolManager.Pools["Item"].Spawn(StatueBonus, position, rotation);
    }
}
