/*
 * Pages a content RectTransform by one viewport width, or one height when vertical is set, per
 * step, driven by a drag or by the previous/next handlers. CheckDirection reads a drag's first
 * delta and picks the direction and target index. OnEndDrag or a handler then calls ScrollPage to
 * set the target position, and Update lerps the content there over duration seconds. Once the lerp
 * ends, Update moves the active page-point indicator and commits CurrentIndex. ScrollDefaultPage
 * jumps to DefaultIndex without animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class PageViewer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
{

    /// <summary>
    /// Right means going back one page (index minus one) and Left going forward one page (index
    /// plus one), for both axes.
    /// </summary>
    public enum Direction
    { 
        None,
        Left,
        Right,
        Up,
        Down
    }

    public float duration = 1f;
    private Vector3 startPosition = Vector3.zero;
    private Vector3 nextPosition = Vector3.zero;
    private Vector3 currentPosition = Vector3.zero;
    private int currentIndex;

    /// <summary>
    /// The backing field is written only when the value differs and onValueChange is non-null, so
    /// with no event object the assignment is dropped and no listener fires.
    /// </summary>
    public int CurrentIndex
    {
        get { return currentIndex; }
        set
        {
            if (currentIndex != value && onValueChange != null)
            {
                currentIndex = value;
                onValueChange.Invoke();
            }

        }
    }

    private int defaultIndex;

    /// <summary>
    /// A changed value immediately jumps the content to that page through ScrollDefaultPage.
    /// </summary>
    public int DefaultIndex
    {
        get { return defaultIndex; }
        set
        {
            if (defaultIndex != value)
            {
                defaultIndex = value;
                ScrollDefaultPage();

            }
        }
    }
    public bool vertical;
    public RectTransform viewPort;
    public RectTransform contentTransform;
    public RectTransform pagePointContent;
    public List<GameObject> pagePoints;
    private Rect viewPortRect;

    private int pagePointCount;
    private int itemCount;
    private int itemMaxIndex;
    private int nextIndex;
    private bool isAutoTransition;
    private bool isCanDrag;
    private Direction direction;
    private float timer;
    public UnityEvent onValueChange;
    private bool isInit;

    /// <summary>
    /// Before Start has set isInit, this also runs ScrollDefaultPage on the first enable.
    /// </summary>
    void OnEnable()
    {
        if (onValueChange == null)
        {
            onValueChange = new UnityEvent();
        }

        if (!isInit)
        {
            ScrollDefaultPage();
        }
    }

    void Start()
    {
        itemCount = 0;
        pagePointCount = 0;

        CurrentIndex = 0;
        nextIndex = CurrentIndex;

        pagePoints = new List<GameObject>();
        isInit = true;

    }

    /// <summary>
    /// The first Update after Start defers ScrollDefaultPage by one more frame through DelayExe.
    /// </summary>
    void Update()
    {
        if (isInit)
        {
            isInit = false;
            StartCoroutine(DelayExe());
        }

        if (isAutoTransition)
        {
            timer += Time.deltaTime;
            // timer / duration passes 1 on the last frame, and Vector3.Lerp clamps it, so the
            // content lands exactly on nextPosition.
            contentTransform.localPosition = Vector3.Lerp(currentPosition, nextPosition, timer / duration);
            if (timer > duration)
            {
                // Indicators are swapped only when the target index has a matching page point, so
                // content pages beyond the indicator count still scroll.
                if (nextIndex < pagePointCount && pagePoints.Count != 0)
                {
                    if ( CurrentIndex >=0 && CurrentIndex < pagePointCount )
                    {
                        pagePoints[CurrentIndex].SetActive(false);
                    }
                    pagePoints[nextIndex].SetActive(true);
                }
                CurrentIndex = nextIndex;
                isAutoTransition = false;
                currentPosition = nextPosition;
            }
        }
    }

    /// <summary>
    /// Runs at pointer-down, before OnBeginDrag, and rebuilds the indicator list whenever
    /// pagePointContent's child count changed, showing only the first point.
    /// </summary>
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if (pagePointContent != null && pagePointCount != pagePointContent.childCount)
        {
            pagePoints.Clear();
            pagePointCount = pagePointContent.childCount;
            for (int i = 0; i < pagePointCount; i++)
            {
                pagePoints.Add(pagePointContent.GetChild(i).gameObject);
                pagePoints[i].SetActive(false);
            }

            if (pagePoints.Count > 0)
            {
                pagePoints[0].SetActive(true);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        CheckDirection(eventData.delta);
    }

    /// <summary>
    /// Sets isCanDrag and, when allowed, direction and nextIndex. Example: horizontal, CurrentIndex
    /// 2, delta.x -5 gives Left and nextIndex 3.
    /// </summary>
    private void CheckDirection(Vector2 delta)
    {
        if (isAutoTransition)
        {
            return;
        }

        // Content child count and the viewport rect and start position are captured on first use;
        // ScrollDefaultPage repeats the same capture.
        if (itemCount == 0)
        {
            itemCount = contentTransform.childCount;
            itemMaxIndex = Mathf.Max(0, itemCount - 1);
        }

        if (startPosition == Vector3.zero)
        {
            viewPortRect = viewPort.rect;
            startPosition = contentTransform.localPosition;
            currentPosition = startPosition;
        }

        if (vertical)
        {
            // Paging back from the first page or forward from the last is refused, as is a zero
            // delta on the active axis.
            if (CurrentIndex == 0)
            {
                if (delta.y > 0)
                {
                    isCanDrag = false;
                    return;
                }
            }

            if (CurrentIndex == itemMaxIndex)
            {
                if (delta.y < 0)
                {
                    isCanDrag = false;
                    return;
                }
            }

            if (delta.y == 0)
            {
                isCanDrag = false;
                return;
            }

            isCanDrag = true;

            // In vertical mode a positive y delta counts as Right, so it targets the previous
            // page.
            if (delta.y > 0)
            {
                direction = Direction.Right;
            }
            else if (delta.y < 0)
            {
                direction = Direction.Left;
            }
        }
        else
        {
            if (CurrentIndex == 0)
            {
                if (delta.x > 0)
                {
                    isCanDrag = false;
                    return;
                }
            }

            if (CurrentIndex == itemMaxIndex)
            {
                if (delta.x < 0)
                {
                    isCanDrag = false;
                    return;
                }
            }

            if (delta.x == 0)
            {
                isCanDrag = false;
                return;
            }

            isCanDrag = true;

            if (delta.x > 0)
            {
                direction = Direction.Right;
            }
            else if (delta.x < 0)
            {
                direction = Direction.Left;
            }

        }

        // If an early return fired, direction and nextIndex keep their values from the previous
        // call.
        if (direction == Direction.Right)
        {
            nextIndex = CurrentIndex - 1;
        }
        else if (direction == Direction.Left)
        {
            nextIndex = CurrentIndex + 1;
        }


    }

    /// <summary>
    /// Movement during the drag is ignored; paging happens only when the drag ends.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (isAutoTransition || !isCanDrag || eventData == null)
        {
            return;
        }



    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isAutoTransition || !isCanDrag || eventData == null)
        {
            return;
        }

        ScrollPage();
    }

    /// <summary>
    /// Offsets from currentPosition by one viewport size while keeping startPosition on the other
    /// axis. Example: width 800, x 0, Left gives target x -800.
    /// </summary>
    private void ScrollPage()
    {
        if (!isCanDrag)
        {
            return;
        }

        if (vertical)
        {
            if (direction == Direction.Left)
            {
                nextPosition = new Vector3(startPosition.x, currentPosition.y - viewPortRect.height, startPosition.z);
            }
            else if (direction == Direction.Right)
            {
                nextPosition = new Vector3(startPosition.x, currentPosition.y + viewPortRect.height, startPosition.z);
            }
        }
        else
        {
            if (direction == Direction.Left)
            {
                nextPosition = new Vector3(currentPosition.x - viewPortRect.width, startPosition.y, startPosition.z);
            }
            else if (direction == Direction.Right)
            {
                nextPosition = new Vector3(currentPosition.x + viewPortRect.width, startPosition.y, startPosition.z);
            }

        }

        // The lerp starts from where the content actually is, and isCanDrag is cleared so one
        // gesture triggers one step.
        currentPosition = contentTransform.localPosition;
        isAutoTransition = true;
        isCanDrag = false;
        timer = 0;

    }

    public void SwitchPrePageHandler()
    {
        if (isAutoTransition)
        {
            return;
        }

        // Vector2.right acts like a drag toward the previous page; at the first page
        // CheckDirection clears isCanDrag and ScrollPage does nothing.
        CheckDirection(Vector2.right);
        ScrollPage();
    }

    public void SwitchNextPageHandler()
    {
        if (isAutoTransition)
        {
            return;
        }

        CheckDirection(Vector2.left);
        ScrollPage();
    }

    /// <summary>
    /// Resumes on the next frame, so the default page is applied one frame after the first Update.
    /// </summary>
    private IEnumerator DelayExe()
    {
        yield return null;
        ScrollDefaultPage();
    }

    private void ScrollDefaultPage()
    {
        if (itemCount == 0)
        {
            itemCount = contentTransform.childCount;
            itemMaxIndex = Mathf.Max(0, itemCount - 1);
        }

        if (startPosition == Vector3.zero)
        {
            viewPortRect = viewPort.rect;
            startPosition = contentTransform.localPosition;
            currentPosition = startPosition;
        }

        Vector3 nextPos;
        // Example: currentIndex 0, defaultIndex 2, width 800 gives space -2, moving the content
        // 1600 left in a single jump.
        int space = currentIndex - defaultIndex;

        if (vertical)
        {
            nextPos = new Vector3(startPosition.x, currentPosition.y + viewPortRect.height * space, startPosition.z);

        }
        else
        {
            nextPos = new Vector3(currentPosition.x + viewPortRect.width * space, startPosition.y, startPosition.z);
        }

        contentTransform.localPosition = nextPos;
        CurrentIndex = defaultIndex;
        // Cancels any running lerp so Update does not pull the content back toward an old target.
        isAutoTransition = false;
        currentPosition = nextPos;
    }
}
