/*
 * Scrolls a ScrollRect to its bottom over duration seconds whenever its content gains or loses
 * children while it is not already at the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrushLevelScrollRectAssit : MonoBehaviour
{
    public ScrollRect scroll;
    public float duration = 0.5f;

    private Timer timer;

    private int lastChildCount;
    private bool startScroll;

    void Start()
    {
        timer = new Timer(duration, false);
    }

    void OnEnable()
    {
        startScroll = false;
        timer.Reset();
    }
    void OnDisable()
    {
        startScroll = false;
        timer.Reset();
    }
    // Update is called once per frame
    void Update()
    {
        if (startScroll)
        {
            timer.Update();
            // Lerping from the current value each frame eases it towards 0, the bottom of a
            // vertical ScrollRect.
            scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition, 0, timer.NormalizedTime);
            if (timer.IsEnd)
            {
                startScroll = false;
            }
        }

        // lastChildCount starts at 0, so content that already has children also triggers a scroll
        // on the first Update.
        if (lastChildCount != scroll.content.childCount)
        {
            lastChildCount = scroll.content.childCount;
            if (!Mathf.Approximately(0,scroll.verticalNormalizedPosition))
            {
                timer.Reset();
                startScroll = true;
            }
        }
    }
}
