/*
 * Reveals items from itemList one after another while enabled: after startTime, each item is
 * activated once its own delayTime has passed since the previous one, up to maxItemCount items.
 * With onceActivateOneItem, earlier items are hidden so only the newest shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOrderActivateItem : MonoBehaviour {

    [System.Serializable]
    public class ActivateItem
    {
        public GameObject obj;
        public float delayTime;
    }

    public bool isDebug;
    public bool onceActivateOneItem;

    public float startTime;

    public List<ActivateItem> itemList;

    [SerializeField]
    private int maxItemCount;
    private bool isDone;

    private float startTimer;
    private float itemTimer;
    private int currentMaxActivateItemIndex;

    private ActivateItem currentItem;

    public int MaxItemCount
    {
        get { return maxItemCount; }
        // Outside debug mode the count is clamped to itemList.Count, e.g. 7 with five items
        // becomes 5.
        set 
        {
            if (isDebug)
            {
                maxItemCount = value;
                return;
            }
            if (value > itemList.Count)
            {
                maxItemCount = itemList.Count;
            }
            else
            {
                maxItemCount = value;
            }
        }
    }

    void Awake()
    {
        foreach (ActivateItem item in itemList)
        {
            item.obj.SetActive(false);
        }
    }

    /// <summary>
    /// Counters restart here, but items shown in an earlier run stay active; Awake is the only
    /// place that hides them all.
    /// </summary>
    void OnEnable()
    {
        startTimer = 0;
        itemTimer = 0;
        currentMaxActivateItemIndex = 0;
        isDone = false;
    }

    void Update()
    {
        if (isDone || maxItemCount == 0)
        {
            return;
        }
        startTimer += Time.deltaTime;
        if (startTimer < startTime)
        {
            // Item timing starts only after the start delay; e.g. startTime 1 and delays 0.5, 0.5
            // show the items about 1.5 s and 2 s after enable.
            itemTimer = 0;
            currentMaxActivateItemIndex = 0;
            return;
        }

        if (currentMaxActivateItemIndex < maxItemCount)
        {
            currentItem = itemList[currentMaxActivateItemIndex];

            itemTimer += Time.deltaTime;
            if (itemTimer > currentItem.delayTime)
            {
                if (onceActivateOneItem)
                {
                    for (int i = 0; i < currentMaxActivateItemIndex; i++)
                    {
                        itemList[i].obj.SetActive(false);
                    }
                }
                currentItem.obj.SetActive(true);
                itemTimer = 0;
                currentMaxActivateItemIndex++;
            }
        }
        else
        {
            isDone = true;
        }

    }
}
