/*
 * Scales a UI element with a two-finger pinch. A drag that starts on the element arms zooming.
 * While armed, Update compares the distance between the first two touches with the previous
 * frame's distance and adds or subtracts speed on every axis of the local scale, clamped to the
 * range 1 to 4. Ending the drag disarms zooming, and a double click resets the scale to one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ZoomItemHandler : MonoBehaviour, IBeginDragHandler, IPointerClickHandler, IEndDragHandler
{
    public float speed = 0.1F;
    /// <summary>
    /// Finger distance from the previous frame; zero means no baseline has been taken since the
    /// drag began.
    /// </summary>
    private float touchDelta = 0;
    private Touch[] touchs;
    private Touch touch1;
    private Touch touch2;
    private float delta;
    private bool isZoom = false;
    private float xScale, yScale, zScale;

    public void OnBeginDrag(PointerEventData eventData)
    {
        touchDelta = 0;
        isZoom = true;
    }

    void Update()
    {
        if (!isZoom)
        {
            return;
        }
        if (Input.touchCount > 1)
        {
            touchs = Input.touches;
            touch1 = touchs[0];
            touch2 = touchs[1];

            // The first two-finger frame after a drag begins only records the baseline, so the
            // scale does not jump from a stale distance.
            if (Mathf.Approximately(0, touchDelta))
            {
                touchDelta = (touch1.position - touch2.position).magnitude;
                return;
            }

            delta = (touch1.position - touch2.position).magnitude;

            // Only the direction of change counts: going from 200 to 201 px or from 200 to 300 px
            // both add speed (0.1 by default) once for this frame.
            if (delta > touchDelta)
            {
                xScale = transform.localScale.x + speed;
                // Each axis is clamped on its own, for example 3.95 + 0.1 = 4.05 becomes 4.
                xScale = xScale > 4 ? 4 : xScale;

                yScale = transform.localScale.y + speed;
                yScale = yScale > 4 ? 4 : yScale;

                zScale = transform.localScale.z + speed;
                zScale = zScale > 4 ? 4 : zScale;

                transform.localScale = new Vector3(xScale, yScale, zScale);
            }
            else if (delta < touchDelta)
            {
                xScale = transform.localScale.x - speed;
                xScale = xScale < 1 ? 1 : xScale;

                yScale = transform.localScale.y - speed;
                yScale = yScale < 1 ? 1 : yScale;

                zScale = transform.localScale.z - speed;
                zScale = zScale < 1 ? 1 : zScale;

                transform.localScale = new Vector3(xScale, yScale, zScale);
            }
            // The baseline moves every frame, so each step is measured against the last frame and
            // not against the start of the pinch.
            touchDelta = delta;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData != null)
        {
            if (eventData.clickCount == 2)
            {
                gameObject.transform.localScale = Vector3.one;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isZoom = false;
    }
}
