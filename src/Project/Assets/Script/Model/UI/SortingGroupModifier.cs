/*
 * Adjusts the sorting order a parent SortingGroup passes down: Relative adds value to it and
 * Override replaces it. The result goes to child renderers and to this object's Canvas.
 */
using UnityEngine;


public class SortingGroupModifier : MonoBehaviour
{
    public enum ModifyType
    {
        Relative,
        Override,
    }

    public ModifyType modifyType;
    public int value;

    public bool applyToRenderers = true;

    Renderer[] renderers;
    Canvas canvas;

    void Awake()
    {
        if (applyToRenderers)
        {
            renderers = GetComponentsInChildren<Renderer>(true);
        }

        canvas = GetComponent<Canvas>();
    }

    public void ApplySortingOrder(int baseValue)
    {
        // Example: base 20 with value 5 gives 25 under Relative and 5 under Override.
        int target = 0;
        if (modifyType == ModifyType.Relative)
        {
            target = baseValue + value;
        }
        else if (modifyType == ModifyType.Override)
        {
            target = value;
        }

        if (applyToRenderers)
        {
            foreach (var renderer in renderers)
            {
                renderer.sortingOrder = target;
            }
        }

        if (canvas != null)
        {
            canvas.sortingOrder = target;
        }
    }
}
