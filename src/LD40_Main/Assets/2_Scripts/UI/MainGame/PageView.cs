/*
 * Pages vertically through a list of RectTransforms, keeping two pages visible during a move: the
 * current one and the neighbour coming in. OnBeginDrag picks the neighbour by the sign of the
 * vertical delta, activates it and parks it one content height above or below the rest position.
 * OnDrag moves both pages with the pointer, OnEndDrag sets the current page's exit position, and
 * Update lerps both over duration seconds, then hides the old page and swaps highlight points. All
 * positions are world positions measured from originalPosition, the first page's position captured
 * in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Right means the previous index (upward delta), Left the next index.
    /// </summary>
    private Direction direction = Direction.None;

    public RectTransform contentTransform;
    public List<RectTransform> contents;
    public GameObject[] highLightPoint;

    private int currentIndex;
    private int nextIndex;
    private RectTransform currentContentItem;
    private RectTransform nextContentItem;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool isAutoTransition;
    public float duration = 1f;
    private float timer;
    /// <summary>
    /// Lerp factor, timer / duration.
    /// </summary>
    private float t;
    private bool isCanDrag;
    private int contentLength;
    private int pointLength;

    private Vector3 globalMousePos;
    /// <summary>
    /// Size of contentTransform; its height is the distance between a page's rest position and
    /// where a neighbour waits.
    /// </summary>
    private Rect contentPlaneRect;

    // Use this for initialization
    void Start()
    {
        if (contents == null) contents = new List<RectTransform>();
        contentLength = contents.Count;
        pointLength = highLightPoint.Length;

        currentIndex = 0;
        if (contentLength > currentIndex)
        {
            // SetAsLastSibling draws the page above its siblings in the UI.
            contents[currentIndex].transform.SetAsLastSibling();
            currentContentItem = contents[currentIndex];
            currentContentItem.gameObject.SetActive(true);
        }

        if (pointLength > 0)
        {
            foreach (var item in highLightPoint)
            {
                item.gameObject.SetActive(false);
            }
            // Only the point for page 0 stays visible.
            highLightPoint[currentIndex].SetActive(true);
        }

        contentPlaneRect = contentTransform.rect;
        // Needs at least one page: currentContentItem is only set above when contents is not
        // empty.
        originalPosition = currentContentItem.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAutoTransition)
        {
            timer += Time.deltaTime;
            t = timer / duration;
            // The current page runs from where the drag left it to endPosition.
            currentContentItem.position = Vector3.Lerp(startPosition, endPosition, t);
            // The incoming page lerps from its own, already moved position each frame, so it eases
            // towards originalPosition and lands on it once t reaches 1.
            nextContentItem.position = Vector3.Lerp(nextContentItem.position, originalPosition, t);

            if (timer > duration)
            {
                // Highlight points are switched only when nextIndex has a matching point.
                if (nextIndex < pointLength && nextIndex < pointLength)
                {
                    highLightPoint[currentIndex].SetActive(false);
                    highLightPoint[nextIndex].SetActive(true);
                }
          
                // The page that slid out is deactivated and the incoming one becomes current.
                currentContentItem.gameObject.SetActive(false);
                currentIndex = nextIndex;
                currentContentItem = nextContentItem;
                nextContentItem = null;
                nextIndex = 0;
                isAutoTransition = false;
            }
        }
    }

    void SetContentsData()
    {
        if (contentTransform == null)
        {
            return;
        }

        if (contents == null)
        {
            contents = new List<RectTransform>();
        }

        int contentCount = contentTransform.childCount;

        for (int i = 0; i < contentCount; i++)
        {
            contents.Add(contentTransform.GetChild(i) as RectTransform);
        }
    }

    public enum Direction
    { 
        None,
        Left,
        Right,
        Up,
        Down
    }

    private Vector3 originalPosition;
 
   
    public void OnBeginDrag(PointerEventData eventData)
    {

        // At page 0 an upward delta and at the last page a downward delta are refused, as is a
        // zero vertical delta; isCanDrag then stays false and OnDrag and OnEndDrag return early.
        if (currentIndex == 0)
        {
            if (eventData.delta.y > 0)
            {       
                isCanDrag = false;
                return;
            }
        }

        if (currentIndex == contentLength - 1)
        {
            if (eventData.delta.y < 0)
            {
                isCanDrag = false;
                return;
            }
        }

        if (eventData.delta.y == 0)
        {
            isCanDrag = false;
            return;
        }

        isCanDrag = true;

        if(eventData.delta.y > 0)
        {
            direction = Direction.Right;
        }
        else if (eventData.delta.y < 0)
        {
            direction = Direction.Left;
        }

        // Example: currentIndex 1 and delta.y -4 give Left, so nextIndex is 2.
        if (direction == Direction.Right)
        {
            nextIndex = currentIndex - 1;
        }
        else if (direction == Direction.Left)
        {
            nextIndex = currentIndex + 1;
        }

        nextContentItem = contents[nextIndex];
        nextContentItem.gameObject.SetActive(true);
        nextContentItem.transform.SetAsLastSibling();

        // The incoming page waits one content height below (Right) or above (Left) the rest
        // position; with height 600 and originalPosition.y 0, a Left move puts it at y 600.
        if (direction == Direction.Right)
        {
            nextContentItem.position = new Vector3(originalPosition.x, originalPosition.y - contentPlaneRect.height, originalPosition.z);
        }
        else if (direction == Direction.Left)
        {
            nextContentItem.position = new Vector3(originalPosition.x, originalPosition.y + contentPlaneRect.height, originalPosition.z);
        }

        // Recorded as the lerp start; OnEndDrag overwrites it with the dragged position.
        startPosition = currentContentItem.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isCanDrag || eventData == null)
        {
            return;
        }

        if (currentIndex >= 0 && currentIndex < contentLength)
        {
            // offset is the pointer's vertical travel since the press, added to both pages so they
            // keep their one-height spacing while moving.
            float offset = eventData.position.y - eventData.pressPosition.y;
            float nextStartY = direction == Direction.Right ? originalPosition.y - contentPlaneRect.height : originalPosition.y + contentPlaneRect.height;
            currentContentItem.position = new Vector3(currentContentItem.position.x, originalPosition.y + offset, originalPosition.z);
            nextContentItem.position = new Vector3(nextContentItem.position.x, nextStartY + offset, originalPosition.z);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isCanDrag || eventData == null)
        {
            return;
        }

        // The current page leaves opposite to where the incoming page waited: down one height for
        // Left, up one height for Right.
        if (direction == Direction.Left)
        {
            endPosition = new Vector3(originalPosition.x, originalPosition.y - contentPlaneRect.height, originalPosition.z);
        }
        else if (direction == Direction.Right)
        {
            endPosition = new Vector3(originalPosition.x, originalPosition.y + contentPlaneRect.height, originalPosition.z);
        }

        // Once released, the move always completes, however short the drag was.
        isAutoTransition = true;
        timer = 0;
        startPosition = currentContentItem.position;
    }
}
