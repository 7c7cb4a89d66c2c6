/*
 * Lets arrow buttons scroll a ScrollRect in steps. A click sets a target normalized position
 * moveStep away, clamped to 0..1, and Update moves toward it over a Timer of stepTime. Only one
 * axis is used: horizontal if enabled, otherwise vertical. While a move runs, the ScrollRect's
 * Image stops receiving raycasts and further clicks are ignored. Through onValueChanged the
 * buttons follow the position: the positive arrow is disabled at 1 and the negative arrow at 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 使用箭头辅助的ScrollRect
/// </summary>
public class ArrowAssitScrollRect : MonoBehaviour
{
    /// <summary>
    /// Direction is only compared against None in this file.
    /// </summary>
    public enum MoveDirection
    {
        None = 0,
        PositiveDirection = -1,
        NegativeDirection = 1,
    }

    /// <summary>
    /// 每次移动的百分比
    /// </summary>
    [Range(0, 1)]
    public float moveStep;

    /// <summary>
    /// 移动所需的时间
    /// </summary>
    public float stepTime;
    /// <summary>
    /// 代理
    /// </summary>
    public ScrollRect scrollRect;

    /// <summary>
    /// Positive方向的按钮
    /// </summary>
    public Button positiveButton;

    /// <summary>
    /// Negative方向的按钮
    /// </summary>
    public Button negativeButton;
    /// <summary>
    /// 移动计时器
    /// </summary>
    private Timer timer;

    /// <summary>
    /// 移动的方式
    /// </summary>
    private MoveDirection direction;

    private Graphic raycastTarget;

    private float targetNormalPosition;

    private float originalPsotion;

    void Start()
    {
        if (scrollRect == null)
            scrollRect = GetComponent<ScrollRect>();
        direction = MoveDirection.None;
        timer = new Timer(stepTime, false);
        timer.Reset();
        // Uses the Image on the ScrollRect's object; if there is none, the null checks below skip
        // raycast toggling.
        raycastTarget = scrollRect.GetComponent<Image>();
        CheckMoveButtonState();
        scrollRect.onValueChanged.AddListener(UpdateButtonState);
        if (positiveButton != null)
        {
            // These explicit states are set after CheckMoveButtonState and replace what it
            // computed for the start.
            positiveButton.interactable = false;
            positiveButton.onClick.AddListener(PositiveDirectionMove);
        }
        if (negativeButton != null)
        {
            negativeButton.interactable = true;
            negativeButton.onClick.AddListener(NegativeDirectionMove);
        }
    }

    void OnDestroy()
    {
        if (positiveButton != null)
        {
            positiveButton.onClick.RemoveListener(PositiveDirectionMove);
        }
        if (negativeButton != null)
        {
            negativeButton.onClick.RemoveListener(NegativeDirectionMove);
        }
        scrollRect.onValueChanged.RemoveListener(UpdateButtonState);
    }

    void Update()
    {
        if (direction == MoveDirection.None)
            return;
        timer.Update();
        if (scrollRect.horizontal)
        {
            // The start point is re-read from the current position every frame, so each frame
            // covers a fraction of the remaining gap. At a normalized time of 1 the position
            // equals the target; for example, 0.5 toward 1 at time 0.5 gives 0.75.
            originalPsotion = scrollRect.horizontalNormalizedPosition;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(originalPsotion, targetNormalPosition, timer.NormalizedTime);
        }
        else if (scrollRect.vertical)
        {
            originalPsotion = scrollRect.verticalNormalizedPosition;
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(originalPsotion, targetNormalPosition, timer.NormalizedTime);
        }
        // When the move ends, raycasts come back, the direction is cleared so clicks are accepted
        // again, and the timer is reset for the next step.
        if (timer.IsEnd)
        {
            if (raycastTarget != null)
                raycastTarget.raycastTarget = true;
            direction = MoveDirection.None;
            timer.Reset();
        }
    }

    /// <summary>
    /// 检查按钮状态
    /// </summary>
    void CheckMoveButtonState()
    {
        // Both buttons are required; if either is missing, no state is changed.
        if (negativeButton == null || positiveButton == null)
            return;
        float position = 0;
        if (scrollRect.horizontal)
        {
            position = scrollRect.horizontalNormalizedPosition;
        }
        else if (scrollRect.vertical)
        {
            position = scrollRect.verticalNormalizedPosition;
        }
        // Uses a tolerance of 0.001, so 0.9995 counts as the end.
        if (MathUtility.Approximately(position, 1f, 0.001f))
        {
            positiveButton.interactable = false;
        }
        else
        {
            positiveButton.interactable = true;
        }
        if (MathUtility.Approximately(position, 0f, 0.001f))
        {
            negativeButton.interactable = false;
        }
        else
        {
            negativeButton.interactable = true;
        }
    }

    /// <summary>
    /// 移动到Positive方向
    /// </summary>
    public void PositiveDirectionMove()
    {
        // Clicks during a running move are dropped.
        if (direction != MoveDirection.None)
            return;
        if (scrollRect.horizontal)
        {
            if (MathUtility.Approximately(scrollRect.horizontalNormalizedPosition, 1f, 0.001f))
                return;
            targetNormalPosition = scrollRect.horizontalNormalizedPosition + moveStep;
        }
        else if (scrollRect.vertical)
        {
            if (MathUtility.Approximately(scrollRect.verticalNormalizedPosition, 1f, 0.001f))
                return;
            targetNormalPosition = scrollRect.verticalNormalizedPosition + moveStep;
        }
        // For example, 0.9 + 0.25 = 1.15 is clamped to 1.
        targetNormalPosition = Mathf.Clamp01(targetNormalPosition);
        direction = MoveDirection.PositiveDirection;
        if (raycastTarget != null)
            raycastTarget.raycastTarget = false;
    }

    /// <summary>
    /// 移动到Negative方向
    /// </summary>
    public void NegativeDirectionMove()
    {
        if (direction != MoveDirection.None)
            return;
        if (scrollRect.horizontal)
        {
            if (MathUtility.Approximately(scrollRect.horizontalNormalizedPosition, 0f, 0.001f))
                return;
            targetNormalPosition = scrollRect.horizontalNormalizedPosition - moveStep;
        }
        else if (scrollRect.vertical)
        {
            if (MathUtility.Approximately(scrollRect.verticalNormalizedPosition, 0f, 0.001f))
                return;
            targetNormalPosition = scrollRect.verticalNormalizedPosition - moveStep;
        }
        // For example, 0.1 - 0.25 = -0.15 is clamped to 0.
        targetNormalPosition = Mathf.Clamp01(targetNormalPosition);
        direction = MoveDirection.NegativeDirection;
        if (raycastTarget != null)
            raycastTarget.raycastTarget = false;
    }

    /// <summary>
    /// 更新按钮显示状态
    /// </summary>
    /// <param name="value"></param>
    void UpdateButtonState(Vector2 value)
    {
        // The passed value is ignored; the state is re-read from the ScrollRect.
        CheckMoveButtonState();
    }
}
