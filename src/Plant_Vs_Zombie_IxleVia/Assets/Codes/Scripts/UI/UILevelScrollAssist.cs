/*
 * Centers a vertical level map on the newest unlocked level node and keeps a player head marker
 * and the top and bottom arrow groups in line with it. InitData picks one of three scroll panels
 * from the unlocked node's chapter and sets the matching enable flag. Every later method checks
 * these flags in the same order, Beast, Pool, then Valley, to decide which panel to act on. When a
 * panel raises its enable event, InitScroll either jumps the panel to the node or gives Update a
 * target to lerp toward while useAnimator is set. Update only animates once InitScroll has set
 * enableInited. Scroll changes move the head with the content and choose an arrow group by
 * comparing the node's y with the scroll offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/* 代码实现说明：
 * 处于上下方位置控制角色头像、上下箭头、场景、地图滚动的逻辑实现
 */
public class UILevelScrollAssist : MonoBehaviour
{
    public Vector2 offset;  // 角色头像偏移量
    public Button topButton;    // 上方箭头按钮
    public Button bottomButton; // 下方箭头按钮
    public RectTransform followHead;    // 角色头像
    public CanvasRenderer playerHeadRenderer;   // 角色头像渲染器，用于控制显示箭头
    public CanvasData[] canvasDataList; // 每个场景附带的场景信息
    public UIScrollRect beastMountainScroll;    // 神兽山场景
    public UIScrollRect dragonPoolScroll;   // 神龙池面板
    public UIScrollRect dragonValleyScroll; // 神龙谷面板

    public float initWaitTime = 0.1f;   // 初始等待时间
    public float initHeadTime = 0.2f;   // 初始化头像位置时间
    public float duration = 2.0f;   // 过度动画时间
    public bool useAnimator = true; // 是否使用动画

    private CanvasData curCanvasData;   // 当前场景信息
    private Vector3 currentLevelNode;   // 最新可用关卡角色位置
    private Vector3 initPlayerPosition; // 角色默认位置

    /// <summary>
    /// Normalized value in 0..1 that Update lerps the active panel toward. Only InitScroll writes
    /// it, so it keeps its last value between enables.
    /// </summary>
    private float targetNormalizedPosition; // 目标滚动位置
    private float halfViewPortHeight;   // 可视区域高度一半
    private float halfViewPortWidth;    // 可视区域宽度的一半
    /// <summary>
    /// UpdatePlayerScroll stores the content's signed anchored y here, while JudgeUseAnimator
    /// stores its absolute value.
    /// </summary>
    private float scrollGap = 0;    // 当前滚动的位置
    /// <summary>
    /// Example: canvas height 3000 with a viewport height of 1000 gives 2000 units of travel, which
    /// map to normalized positions 0..1.
    /// </summary>
    private float maxHeight;    // 场景最大滚动的位置
    private bool enableBeast = false;   // 是否启用神兽山场景
    private bool enablePool = false;   // 是否启用神龙池场景
    private bool enableValley = false;   // 是否启用神龙谷场景
    private bool enableInited = false;  // 是否已经初始化，如果未初始化则显示初始化
    /// <summary>
    /// Grows only while an animation runs and is set back to 0 whenever the animation stops.
    /// </summary>
    private float timer;    // 延迟时间

    /// <summary>
    /// InitData runs before any listener is attached, so the chapter flags and the node position
    /// exist before the first enable or scroll event arrives.
    /// </summary>
    void Start()
    {
        // Overrides the Inspector value so the first enable can animate.
        useAnimator = true;
        InitData();
        if (beastMountainScroll != null)
        {
            beastMountainScroll.OnEnableEvent.AddListener(OnEnableInitScroll);
            beastMountainScroll.onValueChanged.AddListener(UpdatePlayerScroll);
        }
        if (dragonPoolScroll != null)
        {
            dragonPoolScroll.OnEnableEvent.AddListener(OnEnableInitScroll);
            dragonPoolScroll.onValueChanged.AddListener(UpdatePlayerScroll);
        }
        if (dragonValleyScroll != null)
        {
            dragonValleyScroll.OnEnableEvent.AddListener(OnEnableInitScroll);
            dragonValleyScroll.onValueChanged.AddListener(UpdatePlayerScroll);
        }

        if (topButton != null)
        {
            topButton.onClick.AddListener(ButtonSetPosition);
        }

        if (bottomButton != null)
        {
            bottomButton.onClick.AddListener(ButtonSetPosition);
        }

        // The head placement coroutine is started only while enableInited is still false.
        if (!enableInited)
        {
            StartCoroutine(InitFollowHead());
        }
    }

    // 每帧进行跟踪滚动距离的判定，主要是解决同时耗费过多的资源问题，缓解UI卡顿情况
    void Update()
    {
        if (useAnimator && enableInited)
        {
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                useAnimator = false;
                timer = 0;
            }
            
            if (enableBeast)
            {
                beastMountainScroll.verticalNormalizedPosition = Mathf.Lerp(beastMountainScroll.verticalNormalizedPosition, targetNormalizedPosition, timer / duration);
                if (Mathf.Approximately(beastMountainScroll.verticalNormalizedPosition, targetNormalizedPosition) || Mathf.Approximately(beastMountainScroll.verticalNormalizedPosition, 0.0f) || Mathf.Approximately(beastMountainScroll.verticalNormalizedPosition, 1.0f))
                {
                    useAnimator = false;
                    timer = 0;
                }
            }
            else if (enablePool)
            {
                dragonPoolScroll.verticalNormalizedPosition = Mathf.Lerp(dragonPoolScroll.verticalNormalizedPosition, targetNormalizedPosition, timer / duration);
                if (Mathf.Approximately(dragonPoolScroll.verticalNormalizedPosition, targetNormalizedPosition) || Mathf.Approximately(dragonPoolScroll.verticalNormalizedPosition, 0.0f) || Mathf.Approximately(dragonPoolScroll.verticalNormalizedPosition, 1.0f))
                {
                    useAnimator = false;
                    timer = 0;
                }
            }
            else if (enableValley)
            {
                dragonValleyScroll.verticalNormalizedPosition = Mathf.Lerp(dragonValleyScroll.verticalNormalizedPosition, targetNormalizedPosition, timer / duration);
                if (Mathf.Approximately(dragonValleyScroll.verticalNormalizedPosition, targetNormalizedPosition) || Mathf.Approximately(dragonValleyScroll.verticalNormalizedPosition, 0.0f) || Mathf.Approximately(dragonValleyScroll.verticalNormalizedPosition, 1.0f))
                {
                    useAnimator = false;
                    timer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Removes exactly the listeners Start added, with the same null checks.
    /// </summary>
    void OnDestroy()
    {
        if (beastMountainScroll != null)
        {
            beastMountainScroll.OnEnableEvent.RemoveListener(OnEnableInitScroll);
            beastMountainScroll.onValueChanged.RemoveListener(UpdatePlayerScroll);
        }
        if (dragonPoolScroll != null)
        {
            dragonPoolScroll.OnEnableEvent.RemoveListener(OnEnableInitScroll);
            dragonPoolScroll.onValueChanged.RemoveListener(UpdatePlayerScroll);
        }
        if (dragonValleyScroll != null)
        {
            dragonValleyScroll.OnEnableEvent.RemoveListener(OnEnableInitScroll);
            dragonValleyScroll.onValueChanged.RemoveListener(UpdatePlayerScroll);
        }

        if (topButton != null)
        {
            topButton.onClick.RemoveListener(ButtonSetPosition);
        }

        if (bottomButton != null)
        {
            bottomButton.onClick.RemoveListener(ButtonSetPosition);
        }
    }

    /// <summary>
    /// Chapters 1, 2 and 3 select canvasDataList entries 0, 1 and 2 and the matching panel. For
    /// those chapters the list needs that many entries and the panel must be assigned.
    /// curSceneIndex is NodeId minus 1, 13 or 25. Example: NodeId 14 in chapter 2 gives index 1.
    /// Any other chapter leaves curCanvasData null, sets no flag and returns early.
    /// </summary>
    private void InitData()
    {
        if (canvasDataList == null) { 
            return; 
        }
        var gameStateMng = GameStateManager.Instance;
        var allOldNodeCount = gameStateMng.CurrentUnlockedLevelNode.NodeId;
        var chapterId = gameStateMng.CurrentUnlockedLevelNode.ChapterID;
        var curSceneIndex = 0;
        switch (chapterId)
        {
            case 1:
                curCanvasData = canvasDataList[0];
                maxHeight = curCanvasData.height - beastMountainScroll.viewport.rect.height;
                halfViewPortHeight = beastMountainScroll.viewport.rect.height / 2;
                halfViewPortWidth = beastMountainScroll.viewport.rect.width / 2;
                curSceneIndex = allOldNodeCount - 1;
                enableBeast = true;
                break;
            case 2:
                curCanvasData = canvasDataList[1];
                maxHeight = curCanvasData.height - dragonPoolScroll.viewport.rect.height;
                halfViewPortHeight = dragonPoolScroll.viewport.rect.height / 2;
                halfViewPortWidth = dragonPoolScroll.viewport.rect.width / 2;
                curSceneIndex = allOldNodeCount - 13;
                enablePool = true;
                break;
            case 3:
                curCanvasData = canvasDataList[2];
                maxHeight = curCanvasData.height - dragonValleyScroll.viewport.rect.height;
                halfViewPortHeight = dragonValleyScroll.viewport.rect.height / 2;
                halfViewPortWidth = dragonValleyScroll.viewport.rect.width / 2;
                curSceneIndex = allOldNodeCount - 25;
                enableValley = true;
                break;
            default:
                break;
        }

        if (curCanvasData == null)
        {
            return;
        }
        // The first node whose index matches supplies currentLevelNode. If none matches, it keeps
        // its default of Vector3.zero.
        foreach (var nodeData in curCanvasData.nodeList)
        {
            if (nodeData.index == curSceneIndex)
            {
                currentLevelNode = nodeData.anchoredPosition;
                break;
            }
        }
    }

    /// <summary>
    /// Each enable sets useAnimator again and starts InitScroll, which waits initWaitTime. Head
    /// visibility is updated right away, before that wait ends.
    /// </summary>
    private void OnEnableInitScroll(int index)
    {
        JudgeUseAnimator();
        StartCoroutine(InitScroll());
        ShowPlayer();
    }

    /// <summary>
    /// 更新角色跟踪位置
    /// </summary>
    /// <param name="delta"></param>
    private void UpdatePlayerScroll(Vector2 delta)
    {
        if (enableBeast)
        {
            scrollGap = beastMountainScroll.content.anchoredPosition.y;
        }
        else if (enablePool)
        {
            scrollGap = dragonPoolScroll.content.anchoredPosition.y;
        }
        else if (enableValley)
        {
            scrollGap = dragonValleyScroll.content.anchoredPosition.y;
        }
        // The head sits at its stored node position plus offset, with the content's signed y added
        // so it scrolls with the map. Example: content y -400 moves it 400 units down. Until
        // InitFollowHead has run, initPlayerPosition is zero.
        followHead.anchoredPosition = new Vector2(offset.x + initPlayerPosition.x, scrollGap + offset.y + initPlayerPosition.y);
        ShowPlayer();

        var netY = Mathf.Abs(scrollGap);
        // While the head's CanvasRenderer is culled, the top group shows if the node's y is
        // greater than the absolute scroll offset, and the bottom group shows otherwise. Once the
        // head renders, both groups are hidden.
        if (playerHeadRenderer.cull)
        {
            if (currentLevelNode.y > netY)
            {
                topButton.transform.parent.gameObject.SetActive(true);
                bottomButton.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                topButton.transform.parent.gameObject.SetActive(false);
                bottomButton.transform.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            ResetButton();
        }
    }

    /// <summary>
    /// 重设上下局部的控件
    /// </summary>
    private void ResetButton()
    {
        if (topButton.transform.parent.gameObject.activeSelf)
        {
            topButton.transform.parent.gameObject.SetActive(false);
        }
        if (bottomButton.transform.parent.gameObject.activeSelf)
        {
            bottomButton.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 控件按钮点击事件，将角色头像的位置锁定到默认位置
    /// </summary>
    private void ButtonSetPosition()
    {
        JudgeUseAnimator();
        if (!useAnimator)
        {
            // This is the same centering rule as InitScroll: node y minus half the viewport
            // height, floored at 0, then divided by maxHeight. Example: node y 1200, half height
            // 500 and maxHeight 2000 give 700 / 2000 = 0.35.
            var centerPos = currentLevelNode.y - halfViewPortHeight;
            centerPos = centerPos < 0 ? 0 : centerPos;
            if (enableBeast)
            {
                beastMountainScroll.verticalNormalizedPosition = Mathf.Clamp01(centerPos / maxHeight);
            }
            else if (enablePool)
            {
                dragonPoolScroll.verticalNormalizedPosition = Mathf.Clamp01(centerPos / maxHeight);
            }
            else if (enableValley)
            {
                dragonValleyScroll.verticalNormalizedPosition = Mathf.Clamp01(centerPos / maxHeight);
            }
        }
        StartCoroutine(DelayResetButton());
    }

    /// <summary>
    /// 判断是否使用动画
    /// </summary>
    private void JudgeUseAnimator()
    {
        var currentX = Mathf.Abs(currentLevelNode.y);
        if (enableBeast)
        {
            scrollGap = Mathf.Abs(beastMountainScroll.content.anchoredPosition.y);
        }
        else if (enablePool)
        {
            scrollGap = Mathf.Abs(dragonPoolScroll.content.anchoredPosition.y);
        }
        else if (enableValley)
        {
            scrollGap = Mathf.Abs(dragonValleyScroll.content.anchoredPosition.y);
        }
        useAnimator = true;
    }

    /// <summary>
    /// 显示或隐藏头像
    /// </summary>
    private void ShowPlayer()
    {
        if (enableBeast && !beastMountainScroll.transform.parent.gameObject.activeSelf)
        {
            followHead.gameObject.SetActive(false);
            ResetButton();
        }
        else if (enablePool && !dragonPoolScroll.transform.parent.gameObject.activeSelf)
        {
            followHead.gameObject.SetActive(false);
            ResetButton();
        }
        else if (enableValley && !dragonValleyScroll.transform.parent.gameObject.activeSelf)
        {
            followHead.gameObject.SetActive(false);
            ResetButton();
        }
        else
        {
            followHead.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 按钮点击延迟重置事件，主要为了箭头遮挡问题
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayResetButton()
    {
        yield return new WaitForSeconds(initWaitTime);
        ResetButton();
    }

    /// <summary>
    /// 角色头像初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitFollowHead()
    {
        yield return new WaitForSeconds(initHeadTime);
        var posX = currentLevelNode.x - halfViewPortWidth;
        var posY = currentLevelNode.y - halfViewPortHeight;
        followHead.anchoredPosition = new Vector2(currentLevelNode.x + offset.x, currentLevelNode.y + offset.y);
        initPlayerPosition = new Vector2(currentLevelNode.x, currentLevelNode.y);
    }

    /// <summary>
    /// 滚动面板初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitScroll()
    {
        yield return new WaitForSeconds(initWaitTime);
        var currentCenter = currentLevelNode.y - halfViewPortHeight;
        currentCenter = currentCenter < 0 ? 0 : currentCenter;
        if (enableBeast)
        {
            if (useAnimator && !targetNormalizedPosition.Equals(Mathf.Clamp01(currentCenter / maxHeight)))
            {
                targetNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
            else
            {
                beastMountainScroll.verticalNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
        }
        else if (enablePool)
        {
            if (useAnimator && !targetNormalizedPosition.Equals(Mathf.Clamp01(currentCenter / maxHeight)))
            {
                targetNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
            else
            {
                dragonPoolScroll.verticalNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
        }
        else if (enableValley)
        {
            if (useAnimator && !targetNormalizedPosition.Equals(Mathf.Clamp01(currentCenter / maxHeight)))
            {
                targetNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
            else
            {
                dragonValleyScroll.verticalNormalizedPosition = Mathf.Clamp01(currentCenter / maxHeight);
            }
        }
        enableInited = true;
        StartCoroutine(DelayResetButton());
    } 
}
