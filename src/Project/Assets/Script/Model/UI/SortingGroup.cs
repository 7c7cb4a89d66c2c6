/*
 * Pushes one sorting order to the child renderers when applyToRenderers is set, to a Canvas on
 * this object, and to each child SortingGroupModifier, which derives its own order from it.
 */
using UnityEngine;

public class SortingGroup : MonoBehaviour
{
    public bool applyToRenderers = true;
    int currentSortingOrder;
    Renderer[] renderers;
    SortingGroupModifier[] modifiers;
    Canvas canvas;

    void Awake()
    {
        // Children, inactive ones included, are gathered once here. Renderers added later are not
        // updated, and renderers stays null if applyToRenderers was false at Awake.
        if (applyToRenderers)
        {
            renderers = GetComponentsInChildren<Renderer>(true);
        }

        modifiers = GetComponentsInChildren<SortingGroupModifier>(true);
        canvas = GetComponent<Canvas>();
    }

    public void ApplySortingOrder(int newValue)
    {
        currentSortingOrder = newValue;

        if (applyToRenderers)
        {
            foreach (var renderer in renderers)
            {
                renderer.sortingOrder = newValue;
            }
        }

        if (canvas != null)
        {
            canvas.sortingOrder = newValue;
        }

        foreach (var modifier in modifiers)
        {
            modifier.ApplySortingOrder(newValue);
        }
    }
}
