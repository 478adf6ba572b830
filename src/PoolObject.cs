/*
 * Turns deactivation into a return to a PathologicalGames pool. On disable, the object is
 * despawned from the pool named by _name and parented under that pool's transform.
 */
using PathologicalGames;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public PoolName _name = PoolName.Item;
    private void OnDisable()
    {
        switch (_name)
        {
            case PoolName.Item:
                // The IsSpawned guard makes disabling an object that this pool did not spawn do
                // nothing.
                if(PoolManager.Pools["Item"].IsSpawned(transform))
                    PoolManager.Pools["Item"].Despawn(transform, PoolManager.Pools["Item"].transform);
                break;
            case PoolName.Enemy:
                if (PoolManager.Pools["Enemy"].IsSpawned(transform))
                    PoolManager.Pools["Enemy"].Despawn(transform, PoolManager.Pools["Enemy"].transform);
                break;
            case PoolName.Effect:
                if(PoolManager.Pools["Effect"].IsSpawned(transform))
                    PoolManager.Pools["Effect"].Despawn(transform, PoolManager.Pools["Effect"].transform);
                break;
        }
    }

    /// <summary>
    /// Each value matches a pool key: "Item", "Enemy" or "Effect".
    /// </summary>
    public enum PoolName
    {
        Item,
        Enemy,
        Effect,

    }
}
