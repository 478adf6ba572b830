/*
 * Spawns the enemy prefab at a given index of Enemies from the "Enemy" pool, through the instance
 * that Awake stores.
 */
using PathologicalGames;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager instance;
    /// <summary>Indexed as PoolEnemy.EnemyPoolType: MO1 to MO6, then ChuotChui.</summary>
    public Transform[] Enemies;

    void Awake()
    {
        instance = this;
    }

    public Transform CreatEnemy(GameObject marker, int index, Vector3 position, Quaternion rotation)
    {
        return PoolManager.Pools["Enemy"].Spawn(Enemies[index], position, rotation);
    }
}
