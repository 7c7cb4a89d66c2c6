/*
 * Adds an inspector context-menu command that re-rolls the visible child of every active
 * AppearanceController on this object or beneath it.
 */
using UnityEngine;

public class SegmentController : MonoBehaviour
{
    [ContextMenu("Random Appearance")]
    void RandomAppearance()
    {
        AppearanceController[] appearanceControllers = GetComponentsInChildren<AppearanceController>();

        foreach (var v in appearanceControllers)
        {
            v.Init();
        }
    }
}
