/*
 * Extends ScrollRect so that its scrollbar images show only while the user drags and while the
 * content keeps moving afterwards. OnEnable raises OnEnableEvent with 0 and hides the bars, and
 * OnBeginDrag shows them. OnEndDrag arms Update, which polls the velocity each frame and hides the
 * bars once both axes settle. The isCanExecute flag is the only state shared between the drag
 * callbacks and Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class UIScrollRect : ScrollRect {
    private Image verticalScrollbarImage;
    private Image verticalScrollHandlerImage;
    private Image horizontalScrollbarImage;
    private Image horizontalScrollHandlerImage;

    /// <summary>
    /// True only from the end of a drag until the velocity settles. A new drag or a re-enable
    /// clears it, so the bars stay visible while the pointer is down.
    /// </summary>
    private bool isCanExecute = false;
    public float stopSpeed = 0.04f;

    private IntUnityEvent m_OnEnableEvent = new IntUnityEvent();
    public IntUnityEvent OnEnableEvent {
        get { return m_OnEnableEvent; }
        set { m_OnEnableEvent = value; }
    }

    protected override void OnEnable() {
        base.OnEnable();

        m_OnEnableEvent.Invoke(0);

        SetActiveScrollBar(false);

        isCanExecute = false;
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        isCanExecute = false;

        SetActiveScrollBar(true);

        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        isCanExecute = true;

        base.OnEndDrag(eventData);
    }

    private void Update() {
        if (!isCanExecute) {
            return;
        }

        // Both axes must read approximately zero, so content still moving on either axis keeps the
        // bars visible.
        if (Mathf.Approximately(velocity.x, 0)) {
            if (Mathf.Approximately(velocity.y, 0)) {
                SetActiveScrollBar(false);

                isCanExecute = false;
            }
        }
    }

    /// <summary>
    /// Acts only on axes that are enabled and have a scrollbar assigned. When an axis has no cached
    /// Image yet, the call only looks up and caches the bar's and handle's Image. Calls after that
    /// set their enabled flag.
    /// </summary>
    private void SetActiveScrollBar(bool isActive) {
        if (horizontal) {
            if (horizontalScrollbar != null) {
                if (horizontalScrollbarImage == null) {
                    horizontalScrollbarImage = horizontalScrollbar.GetComponent<Image>();
                    horizontalScrollHandlerImage = horizontalScrollbar.handleRect.GetComponent<Image>();
                } else {
                    horizontalScrollbarImage.enabled = isActive;
                    horizontalScrollHandlerImage.enabled = isActive;
                }
            }
        }

        if (vertical) {
            if (verticalScrollbar != null) {
                if (verticalScrollbarImage == null) {
                    verticalScrollbarImage = verticalScrollbar.GetComponent<Image>();
                    verticalScrollHandlerImage = verticalScrollbar.handleRect.GetComponent<Image>();
                } else {
                    verticalScrollbarImage.enabled = isActive;
                    verticalScrollHandlerImage.enabled = isActive;
                }
            }
        }
    }
}
