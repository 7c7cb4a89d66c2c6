/*
 * Spawns loot at its object's position when Drop, DropWithoutDogFood or DropSKill is called. The
 * loot can be a fixed list from drops, one weighted pick from randomDrops that must then pass its
 * own probability roll, and a random amount of the controller's dog food. Start turns the weights
 * into cumulative thresholds for RandomDrop to search. Spawn pulls each item from the
 * GameElementController pool, starts its ItemDropping motion and activates its recyclable parts.
 */
using UnityEngine;

public class DropController : MonoBehaviour
{
    public bool enableDebug;

    [Header("For Editor")]
    public DropData[] drops;

    public RandomDropData[] randomDrops;

    private void Start()
    {
        if (randomDrops.Length > 0)
        {
            // Builds cumulative thresholds, so weights 1, 0.5 and 0.5 (total 2) become 0.5, 0.75
            // and 1.0.
            float totalWeight = 0;
            foreach (var randomDrop in randomDrops)
            {
                totalWeight += randomDrop.weight;
            }
            // With every weight at 0 the thresholds stay 0, so RandomDrop always falls back to the
            // first entry.
            if (totalWeight == 0)
            {
                Debug.LogError("Invalid weight", gameObject);
                return;
            }
            float accumulate = 0;
            foreach (var randomDrop in randomDrops)
            {
                randomDrop.normalizedWeight = randomDrop.weight / totalWeight + accumulate;
                accumulate += randomDrop.weight / totalWeight;
            }
        }
    }

    /// <summary>
    /// Drop does everything, DropWithoutDogFood skips the dog food, and DropSKill gives only the
    /// fixed drops.
    /// </summary>
    public void Drop()
    {
        RandomDrop();
        AlwaysDrop();
        DropDogFood();
    }

    public void DropWithoutDogFood()
    {
        RandomDrop();
        AlwaysDrop();
    }

    public void DropSKill()
    {
        AlwaysDrop();
    }

    private void Spawn(GameObject prefab, int number)
    {
        GameElementController instance = GameElementController.Instance;
        // Registers a prefab with the pool on first use, passing a size of 20.
        if (!instance.pool.CheckPrefabInPool(prefab))
        {
            instance.pool.RegisterPrefab(prefab, 20, false);
        }

        for (int i = 0; i < number; i++)
        {
            var freeObject = instance.pool.GetFreeObject(prefab);
            // When the pool hands back null, that copy is skipped and the loop carries on.
            if (freeObject == null)
                continue;
            var dropping = freeObject.GetComponent<ItemDropping>();
            Vector3 position = transform.position;
            freeObject.transform.position = position;
            freeObject.SetActive(true);
            dropping.Init();

            foreach (var item in freeObject.GetComponentsInChildren<IRecyclableInstance>(true))
            {
                // For collectables, spline movement is disabled so it does not fight the falling
                // motion. Recycling is left to the controller, and a random loop offset in [0,1)
                // is set; a roll of exactly 360 wraps to 0.
                if (item is CollectableItem)
                {
                    CollectableItem m = item as CollectableItem;
                    var spline = m.GetComponent<SplineMoveItem>();
                    if (spline)
                        spline.enabled = false;
                    m.recycleByGameElementController = true;
                    float offset = Random.Range(0f, 360f);
                    m.loopOffset = offset % 360 / 360;
                    m.Init();
                }
                item.ActiveInstance();
            }
        }
    }

    private void AlwaysDrop()
    {
        foreach (var item in drops)
        {
            // The integer Random.Range excludes its maximum, so number 3 with numberRandom 1 gives
            // 2 or 3. numberRandom 0 gives exactly number, and a result of 0 or less spawns
            // nothing.
            int number = item.number + Random.Range(-item.numberRandom, item.numberRandom);
            Spawn(item.dropItem, number);
        }
    }

    private void RandomDrop()
    {
        if (randomDrops.Length == 0)
            return;
        float probability = Random.Range(0f, 1f);
        int index = 0;
        // Picks the first threshold at or above the roll, so with thresholds 0.5, 0.75 and 1.0 a
        // roll of 0.6 picks index 1. When nothing matches, index stays 0.
        for (int i = 0; i < randomDrops.Length; i++)
        {
            if (probability <= randomDrops[i].normalizedWeight)
            {
                index = i;
                break;
            }
        }

        if (enableDebug)
        {
            Debug.Log($"Choose drop: {randomDrops[index].dropItem.name}", gameObject);
        }
        RandomDropData randomDrop = randomDrops[index];
        DropRandomItem(randomDrop);
    }

    void DropRandomItem(RandomDropData dropData)
    {
        // A second, independent roll gates the chosen entry on its own probability.
        float probability = Random.Range(0f, 1f);
        if (probability <= dropData.probability)
        {
            int number = dropData.number + Random.Range(-dropData.numberRandom, dropData.numberRandom);
            Spawn(dropData.dropItem, number);
        }
    }

    void DropDogFood()
    {
        var probability = Random.Range(0f, 1f);
        var elementCtlIns = GameElementController.Instance;
        // dropDogFoodP is the chance of any dog food. The amount uses the integer range, so it
        // never reaches dogFoodMax.
        if (probability > elementCtlIns.dropDogFoodP)
        {
            return;
        }
        var amount = Random.Range(elementCtlIns.dogFoodMin, elementCtlIns.dogFoodMax);
        Spawn(elementCtlIns.dogFood, amount);
    }

    [System.Serializable]
    public class RandomDropData
    {
        public GameObject dropItem;
        [Range(0, 1)]
        public float probability = 1;
        [Range(0, 1)]
        public float weight = 1;
        public int number;
        public int numberRandom;
        [HideInInspector]
        public float normalizedWeight;
    }

    [System.Serializable]
    public class DropData
    {
        public GameObject dropItem;
        public int number;
        public int numberRandom;
    }
}
