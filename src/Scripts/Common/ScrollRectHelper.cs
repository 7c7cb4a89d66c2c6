/*
 * Keeps followScroll's vertical position equal to rootScroll's: Start subscribes Follow to
 * rootScroll's change event and OnDestroy removes it again, copying only the vertical axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectHelper : MonoBehaviour
{
    public ScrollRect rootScroll;
    public ScrollRect followScroll;

    private void Start()
    {
        rootScroll.onValueChanged.AddListener(Follow);
    }

    public void OnDestroy()
    {
        rootScroll.onValueChanged.RemoveListener(Follow);
    }

    private void Follow(Vector2 value)
    {
        followScroll.verticalNormalizedPosition = rootScroll.verticalNormalizedPosition;
    }
}
