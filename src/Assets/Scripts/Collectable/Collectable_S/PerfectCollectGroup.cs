/*
 * Groups the spawn points placed as its direct children. Once every one of them has been fully
 * collected, it plays a perfect-collection effect with their combined score. The count is set only
 * in Start, so after it reaches zero further reports are ignored.
 */
using UnityEngine;

public class PerfectCollectGroup : MonoBehaviour 
{
    private float sectionScore;

    private int spwanItemCount;

    void Start()
    {
        foreach (Transform item in transform)
        {
            CollectableItemSpwanPoint spawnPoint = item.GetComponent<CollectableItemSpwanPoint>();
            if (spawnPoint != null)
            {
                spawnPoint.groupOwner = this;
                SpwanItemCountIncrease();
            }    
        }
    }

    public void SpwanItemCountIncrease() { spwanItemCount++; }

    public void SpwanItemCountDecrease(float score)
    {
        if (IsSpwanItemEmpty()) { return; }
        spwanItemCount--;
        sectionScore += score;
        if (IsSpwanItemEmpty())
        {
            ScoreAddController.Instance.PlayPerfectCollection(sectionScore);
            sectionScore = 0f;
        }
    }

    public bool IsSpwanItemEmpty()
    {
        return spwanItemCount < 1 ? true : false;
    }
}
