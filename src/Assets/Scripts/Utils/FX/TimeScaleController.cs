/*
 * Once enabled, drives the "TimeScale" factor on TimeController along scaleCurve for the set
 * duration. When the timer ends, it resets the factor to 1 and raises ScaleEnd.
 */
using System;
using UnityEngine;

public class TimeScaleController : MonoBehaviour
{
    [SerializeField]
    private float duration;
    public float Duration
    {
        get { return this.duration; }
        set
        {
            this.duration = value;
            // The timer is a struct held by value, so its duration is updated here to stay in
            // step.
            this.timer.Duration = this.duration;
        }
    }

    public AnimationCurve scaleCurve;

    public System.Action ScaleEnd;

    private Timer timer;
    private bool isEnabled;

    void Start()
    {
        // The timer ignores time scale, so the effect lasts its duration in real time even while
        // it slows the game.
        this.timer = new Timer(this.duration, true);
        this.isEnabled = false;
    }

    void Update()
    {
        if (!this.isEnabled)
        {
            return;
        }
        
        this.timer.Update();
        var tc = TimeController.GetInstance();
        if (this.timer.IsEnd)
        {
            tc.SetTimeScale("TimeScale", 1);
            this.isEnabled = false;
            if (this.ScaleEnd != null)
            {
                this.ScaleEnd();
            }
            return;
        }
        tc.SetTimeScale("TimeScale", this.scaleCurve.Evaluate(this.timer.NormalizedTime));
    }

    public void EnableTimeScale(bool flag)
    {
        var tc = TimeController.GetInstance();
        this.isEnabled = flag;
        if (flag)
        {
            this.timer.Reset();
        }
        else
        {
            tc.SetTimeScale("TimeScale", 1);
        }
    }
}
