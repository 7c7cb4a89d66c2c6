/*
 * Shows an enemy's HP by activating exactly one object from numberMap, and passes a fill amount to
 * a sliced mesh. SetScale only sets a one-shot flag, which Reset clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyInfoItem : MonoBehaviour
{
    public Vector3 scale = new Vector3(0.5f, 0.5f, 0.5f);
    public Vector3 offset = new Vector3(0.67f, 0f, 0f);
    public Vector3 itemOffset = new Vector3(-0.2f, 0f, 0f);

    public int HP
    {
        set
        {
            // HP maps to index HP-1: HP 3 shows numberMap[2], while HP 0 or a value past the list
            // hides every entry.
            var real = value - 1;
            for (int i = 0; i < numberMap.Count; i++)
            {
                var location = numberMap[i];
                location.SetActive(real == i);
            }
        }
    }

    public float FillAmount
    {
        set { fillImage.FillAmount = value; }
    }

    public List<GameObject> numberMap;
    public SlicedMesh fillImage;
    
    bool scaled;

    public void SetScale()
    {
        if (scaled)
        {
            return;
        }

        scaled = true;
    }

    public void Reset()
    {
        scaled = false;
    }
}
