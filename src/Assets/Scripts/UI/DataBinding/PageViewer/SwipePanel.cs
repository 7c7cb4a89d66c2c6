using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A panel that tells a horizontal swipe across it: BeginDragAction and EndDragAction around the drag, and
/// RightRoteAction or LeftRoteAction when the drag went far enough to the right or to the left.
/// </summary>
public class SwipePanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>The shortest horizontal drag, in pixels, that counts as a swipe.</summary>
    public float minSwipeDistance = 50f;

    public event Action RightRoteAction;

    public event Action LeftRoteAction;

    public event Action BeginDragAction;

    public event Action EndDragAction;

    private Vector2 beginPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginPosition = eventData.position;
        if (BeginDragAction != null)
        {
            BeginDragAction();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - beginPosition;
        if (Mathf.Abs(delta.x) >= minSwipeDistance && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            if (delta.x > 0f)
            {
                if (RightRoteAction != null)
                {
                    RightRoteAction();
                }
            }
            else if (LeftRoteAction != null)
            {
                LeftRoteAction();
            }
        }

        if (EndDragAction != null)
        {
            EndDragAction();
        }
    }
}
