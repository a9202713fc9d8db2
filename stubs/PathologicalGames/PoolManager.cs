// Stand-in for the PoolManager plug-in (PathologicalGames): named pools that reuse despawned
// instances of a prefab instead of destroying them.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get { return pools[poolName]; }
        }

        /// <summary>Makes a pool on its own GameObject; its transform is the pool root.</summary>
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pools[poolName] = pool;
            return pool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> spawned = new List<Transform>();
        private readonly List<Transform> despawned = new List<Transform>();

        /// <summary>
        /// Reuses a despawned instance of the prefab or instantiates one, then parents, places and
        /// activates it and sends OnSpawned.
        /// </summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform inst = despawned.Find(t => t != null && prefabOf[t] == prefab);
            if (inst != null)
            {
                despawned.Remove(inst);
            }
            else
            {
                inst = Instantiate(prefab);
                prefabOf[inst] = prefab;
            }
            spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this);
            return inst;
        }

        /// <summary>Sends OnDespawned, parents the instance under parent (else the pool) and deactivates it.</summary>
        public void Despawn(Transform instance, Transform parent = null)
        {
            if (!spawned.Remove(instance)) return;
            despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", this);
            instance.SetParent(parent != null ? parent : transform, false);
            instance.gameObject.SetActive(false);
        }

        public void DespawnAll()
        {
            foreach (Transform instance in spawned.ToArray()) Despawn(instance);
        }
    }
}
