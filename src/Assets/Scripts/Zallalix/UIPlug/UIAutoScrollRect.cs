/*
 * Scrolls a ScrollRect vertically from startNormalPosition to endNormalPosition over duration
 * seconds, then jumps back and repeats while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAutoScrollRect : MonoBehaviour {

    public ScrollRect scrollRect;

    private float timer;

    public float duration = 3f;
    public float startNormalPosition = 0;
    public float endNormalPosition = 1;

    void OnEnable()
    {
        Reset();
    }

    void Update()
    {
        if (timer <= duration)
        {
            timer += Time.deltaTime;
            // E.g. duration 3 at timer 1.5 gives the midpoint; Lerp clamps, so any overshoot holds
            // the end.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(startNormalPosition, endNormalPosition, timer / duration);
        }
        else
        {
            Reset();
        }
    }

    void Reset()
    {
        timer = 0;
        scrollRect.verticalNormalizedPosition = startNormalPosition;
    }

}
