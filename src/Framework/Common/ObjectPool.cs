using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps instances of registered prefabs for reuse. Free instances are inactive children of the pool;
/// GetFreeObject hands one out (still inactive: the caller places and activates it), SetFreeObject takes it back.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public bool enableDebug = false;

    private class PrefabEntry
    {
        public GameObject prefab;
        public bool canGrow;
        public int maxCount;    // 0: no limit.
        public int createdCount;
        public readonly Stack<GameObject> freeObjects = new Stack<GameObject>();
    }

    private readonly Dictionary<GameObject, PrefabEntry> entries = new Dictionary<GameObject, PrefabEntry>();
    private readonly Dictionary<GameObject, PrefabEntry> instanceEntries = new Dictionary<GameObject, PrefabEntry>();

    public bool CheckPrefabInPool(GameObject prefab)
    {
        return prefab != null && entries.ContainsKey(prefab);
    }

    /// <summary>
    /// Registers a prefab and creates preloadCount instances. When none is free, a pool that can grow creates
    /// another one, up to maxCount instances (0: no limit); one that cannot grow hands out null.
    /// </summary>
    public void RegisterPrefab(GameObject prefab, int preloadCount, bool canGrow, int maxCount = 0)
    {
        if (prefab == null)
        {
            Debug.LogError("ObjectPool: cannot register a null prefab");
            return;
        }

        PrefabEntry entry;
        if (!entries.TryGetValue(prefab, out entry))
        {
            entry = new PrefabEntry { prefab = prefab };
            entries.Add(prefab, entry);
        }
        entry.canGrow = canGrow;
        entry.maxCount = maxCount;

        while (entry.createdCount < preloadCount)
        {
            var instance = CreateInstance(entry);
            entry.freeObjects.Push(instance);
        }
    }

    public GameObject GetFreeObject(GameObject prefab)
    {
        PrefabEntry entry;
        if (prefab == null || !entries.TryGetValue(prefab, out entry))
        {
            Debug.LogErrorFormat("ObjectPool: prefab {0} is not registered", prefab != null ? prefab.name : "null");
            return null;
        }

        while (entry.freeObjects.Count > 0)
        {
            var free = entry.freeObjects.Pop();
            if (free != null)
            {
                return free;
            }
            // Destroyed while it was in the pool.
            entry.createdCount--;
        }

        if (entry.canGrow && (entry.maxCount <= 0 || entry.createdCount < entry.maxCount))
        {
            return CreateInstance(entry);
        }

        if (enableDebug)
        {
            Debug.LogWarningFormat("ObjectPool: no free instance of {0}", prefab.name);
        }
        return null;
    }

    public void SetFreeObject(GameObject instance)
    {
        if (instance == null)
        {
            return;
        }

        PrefabEntry entry;
        if (!instanceEntries.TryGetValue(instance, out entry))
        {
            // Not one of its instances: an item that stands in a chunk, which the chunk shows again (Chunk.RecycleChunk,
            // CollectableItem.ActiveInstance), so it is only put away.
            if (enableDebug)
            {
                Debug.LogWarningFormat("ObjectPool: {0} does not come from the pool", instance.name);
            }
            instance.SetActive(false);
            return;
        }
        if (entry.freeObjects.Contains(instance))
        {
            return;
        }

        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        entry.freeObjects.Push(instance);
    }

    private GameObject CreateInstance(PrefabEntry entry)
    {
        var instance = Instantiate(entry.prefab);
        instance.name = entry.prefab.name;
        instance.SetActive(false);
        instance.transform.SetParent(transform, false);
        instanceEntries[instance] = entry;
        entry.createdCount++;
        return instance;
    }
}
