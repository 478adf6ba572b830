// Stand-in for the PathologicalGames pool package, not the package: named pools of copies of prefabs,
// reused once despawned.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();

        void Awake() => PoolManager.Pools[poolName] = this;

        void OnDestroy() => PoolManager.Pools.Remove(poolName);

        // A despawned copy of the prefab is reused before a new one is made.
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform instance = prefabOf.Keys.FirstOrDefault(t => prefabOf[t] == prefab && !spawned.Contains(t));
            if (instance == null)
            {
                instance = Instantiate(prefab, pos, rot);
                prefabOf[instance] = prefab;
            }
            instance.parent = transform;
            instance.position = pos;
            instance.rotation = rot;
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            Transform instance = Spawn(prefab, parent.position, parent.rotation);
            instance.parent = parent;
            return instance;
        }

        // Marked despawned before it is deactivated, so its OnDisable finds it despawned.
        public void Despawn(Transform instance, Transform parent)
        {
            spawned.Remove(instance);
            instance.parent = parent;
            instance.gameObject.SetActive(false);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);
    }
}
