/*
 * Relays UI pointer clicks to subscribers and raises DoubleClickHandler when a click lands within
 * doubleClickSpanTime seconds of the previous one, timed with unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class InputComponent : MonoBehaviour, IPointerClickHandler
{
    public float doubleClickSpanTime = 0.5f;

    public event Action PointerClickHandler;
    public event Action DoubleClickHandler;
    public event Action<PointerEventData> OnPointerEvent;

    private float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
    }

    void Update()
    {
        timer -= Time.unscaledDeltaTime;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (PointerClickHandler != null)
        {
            PointerClickHandler();
        }

        if (OnPointerEvent != null)
        {
            OnPointerEvent(eventData);
        }

        // After each click, timer counts down from doubleClickSpanTime; with a span of 0.5, a
        // click 0.3 s later finds 0.2 left and fires. Every click re-arms it, so a triple click
        // fires twice.
        if (timer > 0)
        {
            if (DoubleClickHandler != null)
            {
                DoubleClickHandler();
            }
        }

        timer = doubleClickSpanTime;
    }
}
