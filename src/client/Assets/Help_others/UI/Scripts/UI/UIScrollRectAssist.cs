/*
 * Keeps a vertical ScrollRect of pages scrolled to the page that holds the current node, and shows
 * buttons to scroll back when that node leaves the view. Each page is a content child whose
 * ContainerControlBinder container holds node children, and CurrentPage and CurrentNode choose
 * which ones resolve to Transforms. After each enable, Update jumps straight to the page once the
 * node resolves. The roll-back buttons and ScrollPage instead start a timed lerp there, and both
 * paths raise RollDoneEvent. Each scroll change compares the node's world y with the viewport
 * edges captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Gravity.DataBinding;
public class UIScrollRectAssist : MonoBehaviour ,IStoryModelPage{
	public ScrollRect scrollRect;
    public Button topRollBackButton;
    public Button bottomRollBackButton;
    public Text titleText;

    /// <summary>
    /// Zero and unchanged values are ignored. offsetScale is the normalized distance between
    /// adjacent pages: 5 children give 1/(5-1) = 0.25, and a single child gives 0.
    /// </summary>
    public int ContentChildCount
    {
        get { return contentChildCount; }
        set {
            if (value != 0 && value != contentChildCount) {
                contentChildCount = value;
                offsetScale = contentChildCount > 1 ? 1.0f / (contentChildCount - 1) : 0.0f;
            }
        }
    }

    /// <summary>
    /// Negative values are ignored, and a valid value refreshes currentNodeObj at once.
    /// </summary>
    public int CurrentPage
    {
        get { return currentPage; }
        set
        {
            if (value >= 0)
            {
                currentPage = value;
                UpdateCurrentNodeObj();
            }
        }
    }

    /// <summary>
    /// Follows the same rule as CurrentPage. The index is looked up among the children of the
    /// current page's container.
    /// </summary>
    public int CurrentNode
    {
        get { return currentNode; }
        set {
            if (value >= 0)
            {
                currentNode = value;
                UpdateCurrentNodeObj();
            }
        }
    }

    public string BgPrefabName { get; set; }

    /// <summary>
    /// Set on every enable, so the first frames after activation snap the view to the current page.
    /// </summary>
    private bool isNeedRollBackCurrentNode = true;

    private int contentChildCount = 0;

    private int currentPage = 0;

    private int currentNode = 0;

    private Transform currentPageObj;

    private Transform currentNodeObj;

    private float visibleMaxValue = 0.0f;
    private float visibleMinValue = 0.0f;

    private float offsetScale = 0.0f;

    private bool isRollBacking = false;

    private float verticalNormalizedPositionStart = 0.0f;

    private float verticalNormalizedPositionEnd = 0.0f;

    public float duration = 0.3f;

    private float timer = 0.0f;

    private UnityEvent rollDoneEvent = new UnityEvent();

    public UnityEvent RollDoneEvent
    {
        get { return rollDoneEvent; }
    }

    void OnEnable()
    {
        isNeedRollBackCurrentNode = true;

        isRollBacking = false;
    }

    // Use this for initialization
    void Start () {
        if (scrollRect != null) {
            scrollRect.onValueChanged.AddListener(ScrollRectScroll);
        }

        if (bottomRollBackButton != null) {
            bottomRollBackButton.onClick.AddListener(RollBacking);
        }
		
        if (topRollBackButton != null) {
            topRollBackButton.onClick.AddListener(RollBacking);
        }

        ConfirmTopBottomPoint();

        SetBottomRollBackButtonActive(false);

        SetTopRollBackButtonActive(false);
	}

    void OnDestroy() {
        if (scrollRect != null) {
            scrollRect.onValueChanged.RemoveListener(ScrollRectScroll);
        }

        if (bottomRollBackButton != null) {
            bottomRollBackButton.onClick.RemoveListener(RollBacking);
        }

        if (topRollBackButton != null) {
            topRollBackButton.onClick.RemoveListener(RollBacking);
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Retries the lookup every frame until both the page and the node resolve, then snaps
        // once.
        if (isNeedRollBackCurrentNode) {
            if (currentNodeObj != null && currentPageObj != null) {
                RollBackButtonOnClick();
                isNeedRollBackCurrentNode = false;
            } else {
                UpdateCurrentNodeObj();
            }
        }

        if (isRollBacking) {
            // The end check runs before the step, so the frame that raises RollDoneEvent still
            // writes the position. Mathf.Lerp clamps timer / duration to 1, which leaves the
            // position at the end value.
            if (timer > duration) {
                isRollBacking = false;
                RollDoneEvent.Invoke();
            }

            timer += Time.deltaTime;

            scrollRect.verticalNormalizedPosition = Mathf.Lerp(verticalNormalizedPositionStart, verticalNormalizedPositionEnd, timer / duration);
        }
	}

    private void RollBackButtonOnClick() {
        if (scrollRect != null) {
            // Normalized position 1 is the top, so page 0 sits at the top. With 5 children, page 0
            // gives 0.25 * 4 = 1.0 and page 4 gives 0. Max(0, …) keeps pages past the count at 0.
            scrollRect.verticalNormalizedPosition = offsetScale * Mathf.Max(0, contentChildCount - currentPage - 1);

            RollDoneEvent.Invoke();
        }
    }

    private void RollBacking() {
        if (scrollRect == null) {
            return;
        }

        // Starting from the current position lets a click during a scroll animate from wherever
        // the content is. Resetting the timer restarts any roll already running.
        verticalNormalizedPositionStart = scrollRect.verticalNormalizedPosition;
        verticalNormalizedPositionEnd = offsetScale * Mathf.Max(0, contentChildCount - currentPage - 1);

        isRollBacking = true;

        timer = 0.0f;
    }

    public void ScrollPage() {
        RollBacking();
    }

    private void ScrollRectScroll(Vector2 delta) {
        if (currentNodeObj != null && currentPageObj != null) {
            // Compares world y values with the viewport's bottom and top edges from
            // ConfirmTopBottomPoint. A node below the view shows the bottom button, a node above
            // shows the top button, and a node inside hides both.
            if (currentNodeObj.position.y < visibleMinValue) {
                SetBottomRollBackButtonActive(true);
            } else if (currentNodeObj.position.y > visibleMaxValue) {
                SetTopRollBackButtonActive(true);
            } else {
                SetBottomRollBackButtonActive(false);

                SetTopRollBackButtonActive(false);
            }
        } else {
            UpdateCurrentNodeObj();
        }

        if (titleText != null)
        {
            for (int i = 0; i < contentChildCount; ++i)
            {
                if (scrollRect.verticalNormalizedPosition < i * offsetScale) {
                    break;
                }
            }
        }
    }

    private void SetBottomRollBackButtonActive(bool isActive) {
        if (bottomRollBackButton != null) {
            bottomRollBackButton.gameObject.SetActive(isActive);
        }
    }

    private void SetTopRollBackButtonActive(bool isActive) {
        if (topRollBackButton != null) {
            topRollBackButton.gameObject.SetActive(isActive);
        }
    }

    private void UpdateCurrentNodeObj() {
        // Out-of-range indices return without clearing the cached page and node, so the previous
        // references stay in use.
        if (currentPage >= scrollRect.content.childCount)
        {
            return;
        }

        currentPageObj = scrollRect.content.GetChild(currentPage).GetComponent<ContainerControlBinder>().container;
        if (currentPageObj == null)
        {
            return;
        }

        if (currentNode >= currentPageObj.childCount) {
            return;
        }

        currentNodeObj = currentPageObj.GetChild(currentNode);
    }

    private void ConfirmTopBottomPoint() {
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so element 0 gives the bottom edge and element 1 the top. This runs only from Start, so
        // later movement or resizing of the viewport is not reflected.
        Vector3[] vec = new Vector3[4];
        RectTransform rectTrans = scrollRect.transform as RectTransform;
        rectTrans.GetWorldCorners(vec);
        visibleMinValue = vec[0].y;
        visibleMaxValue = vec[1].y;
    }
}
