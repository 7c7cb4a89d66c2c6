/*
 * Spawns pooled collectables when its trigger meets a spawn point, and offers direct spawn calls
 * for other code. Awake registers each configured prefab with the object pool and indexes the
 * configs by item type. Every spawn path then takes a free instance from that pool, parents it
 * under a chunk's dynamicGroup, places it at a node and calls Init. Spawn points with a groupNode
 * get one item per child, spaced out over time and counted on the spawn point so it can tell when
 * the whole section has been collected. RecycleCoin hands finished instances back to the same
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectableItemSpawner : MonoBehaviour
{
    /// <summary>
    /// Per item type: the prefab to pool, how many to create up front, and the pool capacity.
    /// </summary>
    [System.Serializable]
    public class CollectableItemConfig
    {
        public CollectableGPEType type;
        public GameObject prefab;
        public int preloadNumber = 10;
        public int capacity;
    }

    public ObjectPool colletableItemPool;

    /// <summary>
    /// Added to the angle of each successive group child, so with the default the children get 30,
    /// 60, 90 and so on.
    /// </summary>
    public float rotationAngle = 30f;

    public CollectableItemConfig[] configs;

    public bool enableDebug;

    private Dictionary<CollectableGPEType, CollectableItemConfig> itemTypeDictionary;

    private static CollectableItemSpawner instance;

    /// <summary>
    /// Found lazily in the scene when Awake has not set it yet. Logs a message and returns null if
    /// no spawner exists.
    /// </summary>
    public static CollectableItemSpawner Instance {
        get {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(CollectableItemSpawner)) as CollectableItemSpawner;

                if (!instance)
                {
                    Debug.Log("Can not find CoinSpawner instance");
                }
            }
            return instance;
        }
    }


    void Awake()
    {
        // Dictionary.Add throws on a repeated key, so every config must have a distinct type.
        instance = this;
        itemTypeDictionary = new Dictionary<CollectableGPEType, CollectableItemConfig>();
        foreach (var config in configs)
        {
            colletableItemPool.RegisterPrefab(config.prefab, config.preloadNumber, true, config.capacity);
            itemTypeDictionary.Add(config.type, config);
        }
    }

    private void OnDisable()
    {
        // Cleared so the next Instance access searches the scene again.
        instance = null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CoinSpawnPoint"))
        {
            var spawnPoint = other.GetComponent<CollectableItemSpwanPoint>();
            // triggered keeps a spawn point from spawning twice. The spawn point clears it again
            // in its own OnEnable.
            if (spawnPoint != null && !spawnPoint.triggered)
            {
                spawnPoint.triggered = true;
                StartCoroutine(SpawnCoin(spawnPoint));
            }
        }
    }

    /// <summary>
    /// Coroutine that fills one spawn point. An unknown type logs a warning and spawns nothing.
    /// Without a groupNode, a single item is placed at the spawn point itself with no spawn point
    /// link, so it is not counted. With a groupNode, each child gets an item, with its type
    /// overridden by a GPESpawnElement if one is present. The count rises by one per child, with a
    /// 0.2 second pause between children.
    /// </summary>
    IEnumerator SpawnCoin(CollectableItemSpwanPoint spawnPoint)
    {
        if (enableDebug)
        {
            Debug.Log("SpawnCoin " + spawnPoint, spawnPoint);
        }

        CollectableItemConfig config;
        if (!itemTypeDictionary.TryGetValue(spawnPoint.gpeType, out config))
        {
            Debug.LogWarning("Unknown coin type " + spawnPoint.gpeType, spawnPoint);
            yield break;
        }

        // Zeroes the score and count before the new batch starts adding to them.
        spawnPoint.ResetSectionParam();
        if (spawnPoint.groupNode == null)
        {
            SpawnCoin(config.prefab, spawnPoint.transform, 0f);
        }
        else
        {
            float angle = 0f;
            foreach (Transform markTransform in spawnPoint.groupNode)
            {
                angle += rotationAngle;
                var overridePoint = markTransform.GetComponent<GPESpawnElement>();
                if (overridePoint != null)
                {
                    CollectableItemConfig overrideConfig = null;
                    if (!itemTypeDictionary.TryGetValue(overridePoint.overrideType, out overrideConfig))
                    {
                        Debug.LogWarning("Unknown GPE type " + overridePoint.overrideType, overridePoint);
                        // Skips this child entirely, so it adds nothing to the count and causes no
                        // pause.
                        continue;
                    }
                    SpawnCoin(overrideConfig.prefab, markTransform, angle, spawnPoint);
                }
                else
                {
                    SpawnCoin(config.prefab, markTransform, angle, spawnPoint);
                }
                spawnPoint.spwanItemCount++;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Spawns one item of the given type at node and returns it. Returns null when the type has no
    /// config or the pool has no free object. With elementPoint, the item is parented under that
    /// point's owner chunk; with spwanPoint, it is linked to that point and counted.
    /// </summary>
    public GameObject SpawnCoin(CollectableGPEType type, Transform node, bool randomAngle, CollectableItemSpwanPoint spwanPoint = null, GameElementPoint elementPoint = null)
    {
        CollectableItemConfig config = null;
        if (!itemTypeDictionary.TryGetValue(type, out config))
        {
            return null;
        }

        GameObject instance = colletableItemPool.GetFreeObject(config.prefab);
        if (instance == null)
        {
            return null;
        }
        instance.SetActive(true);

        if (elementPoint)
        {
            var chunk = elementPoint.owner;
            instance.transform.SetParent(chunk.dynamicGroup, true);
        }

        instance.transform.position = node.position;
        instance.transform.localRotation = node.localRotation;
        instance.GetComponent<CollectableItem>().spwanPointParent = spwanPoint;
        if (spwanPoint)
        {
            spwanPoint.spwanItemCount++;
        }


        CollectableItem item = instance.GetComponent<CollectableItem>();


        // A random angle of 180 gives loopOffset 0.5. Without randomAngle it is 0.
        var angle = randomAngle ? Random.Range(0f, 360f) : 0f;
        item.loopOffset = (angle % 360) / 360;
        item.Init();
        return instance;
    }

    /// <summary>
    /// Works like the typed version but takes a prefab and a world position. It parents the item
    /// under the current chunk when there is one and tracks no spawn point.
    /// </summary>
    public void SpawnCoin(GameObject prefab, Vector3 position, bool randomAngle)
    {
        GameObject instance = colletableItemPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return;
        }
        instance.SetActive(true);

        if (ChunkManager.Instance && ChunkManager.Instance.currentChunk)
        {
            var chunk = ChunkManager.Instance.currentChunk;
            instance.transform.SetParent(chunk.dynamicGroup, true);
        }

        instance.transform.position = position;
        instance.transform.localRotation = Quaternion.identity;

        var angle = randomAngle ? Random.Range(0f, 360f) : 0f;
        CollectableItem item = instance.GetComponent<CollectableItem>();
        item.loopOffset = (angle % 360) / 360;
        item.Init();
    }


    /// <summary>
    /// Used by the group coroutine. It links the spawn point but leaves counting to the caller. An
    /// angle of 30 gives loopOffset 30/360, about 0.083.
    /// </summary>
    private void SpawnCoin(GameObject prefab, Transform node, float angle, CollectableItemSpwanPoint spwanPoint = null)
    {
        GameObject instance = colletableItemPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return;
        }
        instance.SetActive(true);

        if (ChunkManager.Instance && ChunkManager.Instance.currentChunk)
        {
            var chunk = ChunkManager.Instance.currentChunk;
            instance.transform.SetParent(chunk.dynamicGroup, true);
        }

        instance.transform.position = node.position;
        instance.transform.localRotation = node.localRotation;

        instance.GetComponent<CollectableItem>().spwanPointParent = spwanPoint;
        CollectableItem item = instance.GetComponent<CollectableItem>();

        item.loopOffset = (angle % 360) / 360;


        item.Init();
    }

    public void RecycleCoin(GameObject instance)
    {
        if (enableDebug)
        {
            Debug.Log("RecycleCoin " + instance, instance);
        }

        colletableItemPool.SetFreeObject(instance);
    }

    /// <summary>
    /// Scans configs directly, so it works even before Awake has built the dictionary.
    /// </summary>
    public bool CheckCollcectTypeValid(CollectableGPEType type)
    {
        foreach (var config in configs)
        {
            if (config.type == type)
            {
                return true;
            }
        }
        return false;
    }
}
