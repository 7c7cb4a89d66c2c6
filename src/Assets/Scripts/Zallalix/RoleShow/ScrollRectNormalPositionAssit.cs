/*
 * Snaps a ScrollRect back to its left edge when its content's child count changes, and records the
 * new count only after a reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectNormalPositionAssit : MonoBehaviour {

    public ScrollRect scroll;
    private int lastChidCount = 0;

    void Update()
    {
        if (scroll == null)
        {
            return;
        }
        if(lastChidCount != scroll.content.childCount && !MathUtility.Approximately(0, scroll.horizontalNormalizedPosition, 0.001f))
        {
            scroll.horizontalNormalizedPosition = 0;
            lastChidCount = scroll.content.childCount;
        }
    }
}
