// Stand-in for PoolManager (PathologicalGames): a SpawnPool hands out instances of the prefabs under
// Resources/GamePSPool/ and takes them back for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        const string PrefabFolder = "GamePSPool/";
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>(ReferenceEqualityComparer.Instance);

        // Registers under the object's name.
        void Awake() => PoolManager.Pools[gameObject.name] = this;

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(gameObject.name, out var p) && p == this) PoolManager.Pools.Remove(gameObject.name);
        }

        // Reuses a despawned instance of the prefab or makes a new one; it comes back at the world
        // origin, unrotated, under the pool and active. Null (with an error) for an unknown prefab.
        public Transform Spawn(string prefabName)
        {
            Transform inst = null;
            if (despawned.TryGetValue(prefabName, out var free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    inst = free[0];
                    free.RemoveAt(0);
                }
            }
            if (inst == null)
            {
                var prefab = Resources.Load<GameObject>(PrefabFolder + prefabName);
                if (prefab == null)
                {
                    Debug.LogError("SpawnPool " + name + ": no prefab named " + prefabName);
                    return null;
                }
                inst = Instantiate(prefab).transform;
            }
            spawned[inst] = prefabName;
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            if (inst.parent != transform) inst.SetParent(transform);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.TryGetValue(instance, out var prefabName))
            {
                Debug.LogError("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool or was already despawned");
                return;
            }
            spawned.Remove(instance);
            if (!despawned.TryGetValue(prefabName, out var free)) despawned[prefabName] = free = new List<Transform>();
            free.Add(instance);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            instance.SetParent(parent);
            Despawn(instance);
        }
    }
}
