// Replaces PathologicalGames PoolManager: a small working replacement with real pooling over Instantiate and SetActive.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    // The registry of the pools by name.
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key] => m_Pools[key];

        // A new pool on its own GameObject of that name; the pool registers itself when it wakes.
        public SpawnPool Create(string poolName) => new GameObject(poolName).AddComponent<SpawnPool>();

        // Destroys the pool's object (at the end of the frame) and forgets it; false when there is no such pool.
        public bool Destroy(string poolName)
        {
            if (!m_Pools.Remove(poolName, out SpawnPool pool)) return false;
            Object.Destroy(pool.gameObject);
            return true;
        }

        // Two pools of one name are an error: the second is not registered.
        internal void Add(SpawnPool pool)
        {
            if (!m_Pools.TryAdd(pool.poolName, pool)) Debug.LogError("a pool named " + pool.poolName + " exists already");
        }

        internal void Remove(SpawnPool pool)
        {
            if (m_Pools.TryGetValue(pool.poolName, out SpawnPool p) && p == pool) m_Pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool dontReparent;

        [System.NonSerialized] readonly List<Transform> m_Spawned = new List<Transform>();
        [System.NonSerialized] readonly Dictionary<Transform, List<Transform>> m_Despawned = new Dictionary<Transform, List<Transform>>();
        [System.NonSerialized] readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();

        // A pool without a name set takes its object's name.
        void Awake()
        {
            if (poolName == "") poolName = name;
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        // Takes a despawned instance of the prefab (or instantiates a new one), places and activates it, and
        // sends it "OnSpawned" with this pool.
        Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (!m_Despawned.TryGetValue(prefab, out List<Transform> free)) m_Despawned[prefab] = free = new List<Transform>();
            free.RemoveAll(t => !t);
            Transform inst;
            if (free.Count > 0)
            {
                inst = free[0];
                free.RemoveAt(0);
                inst.SetPositionAndRotation(pos, rot);
            }
            else
            {
                inst = Instantiate(prefab, pos, rot);
                m_PrefabOf[inst] = prefab;
            }
            if (parent != null) inst.parent = parent;
            else if (!dontReparent && inst.parent != transform) inst.parent = transform;
            inst.gameObject.SetActive(true);
            m_Spawned.Add(inst);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }
        public Transform Spawn(Transform prefab) => Spawn(prefab, prefab.position, prefab.rotation, null);
        public Transform Spawn(Transform prefab, Transform parent) => Spawn(prefab, prefab.position, prefab.rotation, parent);
        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);
        public Transform Spawn(GameObject prefab, Transform parent) => Spawn(prefab.transform, parent);

        // Sends the instance "OnDespawned" with this pool, deactivates it and keeps it for the next Spawn of its prefab.
        public void Despawn(Transform instance)
        {
            if (!m_Spawned.Remove(instance))
            {
                Debug.LogError(instance + " was not spawned by the pool " + poolName);
                return;
            }
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (!dontReparent && instance.parent != transform) instance.parent = transform;
            m_Despawned[m_PrefabOf[instance]].Add(instance);
        }

        public void DespawnAll()
        {
            foreach (Transform inst in m_Spawned.ToArray()) Despawn(inst);
        }

        public bool IsSpawned(Transform instance) => m_Spawned.Contains(instance);
    }
}
