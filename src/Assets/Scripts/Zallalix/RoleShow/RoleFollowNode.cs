/*
 * Keeps a 3D model placed over a node inside a scrolling UI list. The page index picks a child of
 * the ScrollRect content, whose ContainerControlBinder container holds the nodes, and the node
 * index picks a child of that container. Whenever the page or node changes or the list scrolls,
 * the node's screen position under UICamera becomes a world position under modelObjCamera, and the
 * model moves there plus offset. Until both objects are resolved, Update retries each frame, and
 * it stops once it has placed the model.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Gravity.DataBinding;

public class RoleFollowNode : MonoBehaviour, IStoryModelPage {

    public ScrollRect scrollRect;
    public Camera UICamera;
    public GameObject modelObj;
    public Camera modelObjCamera;
    public Vector3 offset = new Vector3(1, 0, 0);

    private int currentPage;
    private int currentNode;

    private Transform currentPageObj;
    private Transform currentNodeObj;

    private Vector3 nodeScreenPosition;
    private Vector3 roleModelPosition;

    private bool isInit;

    private UnityEvent rollDoneEvent = new UnityEvent();

    public int ContentChildCount
    {
        get;
        set;
    }
    /// <summary>
    /// Negative values are ignored; a valid page re-resolves the node and repositions the model at
    /// once.
    /// </summary>
    public int CurrentPage
    {
        get { return currentPage; }
        set
        {
            if(value >= 0)
            {
                currentPage = value;
                UpdateCurrentNodeObj();
                ScrollRectScroll(Vector2.one);
            }
        }
    }
    public int CurrentNode
    {
        get { return currentNode; }
        set 
        {
            if (value >= 0)
            {
                currentNode = value;
                UpdateCurrentNodeObj();
                ScrollRectScroll(Vector2.one);
            }
        }
    }
    public string BgPrefabName
    {
        get;
        set;
    }
    public UnityEvent RollDoneEvent
    {
        get { return rollDoneEvent; }
    }

    void Start()
    {
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.AddListener(ScrollRectScroll);
        }
        isInit = true;
    }
    void OnDestroy()
    {
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.RemoveListener(ScrollRectScroll);
        }
    }

    void Update()
    {
        if(!isInit)
        {
            return;
        }
        // The content may not be populated in the first frames, so resolving is retried each frame
        // until both objects exist.
        if(currentNodeObj == null || currentPageObj == null)
        {
            ScrollRectScroll(Vector2.one);
        }
        if (currentNodeObj != null && currentPageObj != null)
        {
            UpdateRoleModelPosition();
            isInit = false;
        }
    }

    void ScrollRectScroll(Vector2 delta)
    {

        if(currentNodeObj != null && currentPageObj != null)
        {
            UpdateRoleModelPosition();
        }
        else
        {
            UpdateCurrentNodeObj();
        }
    }

    void UpdateRoleModelPosition()
    {
        if (UICamera == null || modelObjCamera == null)
        {
            return;
        }
        // The screen point's z is the node's distance from UICamera and is reused as the depth in
        // front of modelObjCamera.
        nodeScreenPosition = UICamera.WorldToScreenPoint(currentNodeObj.position);
        roleModelPosition = modelObjCamera.ScreenToWorldPoint(nodeScreenPosition);
        modelObj.transform.position = new Vector3(roleModelPosition.x + offset.x, roleModelPosition.y + offset.y, roleModelPosition.z + offset.z);
    }

    void UpdateCurrentNodeObj()
    {
        if (scrollRect == null)
        {
            return;
        }
        // An index past the last child leaves the previously resolved page and node untouched;
        // e.g. CurrentPage 3 with three pages does nothing.
        if (currentPage >= scrollRect.content.childCount)
        {
            return;
        }
        currentPageObj = scrollRect.content.GetChild(currentPage).GetComponent<ContainerControlBinder>().container;
        if (currentPageObj == null)
        {
            return;
        }
        if (currentNode >= currentPageObj.childCount)
        {
            return;
        }
        currentNodeObj = currentPageObj.GetChild(currentNode);
    }

    public void ScrollPage()
    {

    }
}
