/*
 * Bindable fever gauge registered with the BindingManager under a fixed name from Start to
 * OnDestroy. Assigning CurrentValue sets FeverTimeProgress to the value divided by conditionValue,
 * times viewDataScale, clamped to 0..1. It also fires ConditionSatisfied whenever a changed value
 * is at or above conditionValue.
 */
using System;
using UnityEngine;
using Gravity.DataBinding;

public class FeverTimeViewModel : BindableMonoBehaviour
{
    private readonly string BindName = "FeverTimeViewModel";

    public float conditionValue;
    public float viewDataScale;

    private static FeverTimeViewModel instance = null;
    /// <summary>
    /// Limits the scene search in Instance to one attempt until OnDisable clears it, so later
    /// lookups return null without searching.
    /// </summary>
    private static bool executeOnce = false;

    private float feverTimeProgress;

    public float FeverTimeProgress
    {
        get { return feverTimeProgress; }
        set { SetProperty(ref feverTimeProgress, value, "FeverTimeProgress"); }
    }

    private int feverTimeCount;

    public int FeverTimeCount
    {
        get { return feverTimeCount; }
        set { SetProperty(ref feverTimeCount, value, "FeverTimeCount"); }
    }

    private float currentValue;

    private event Action ConditionSatisfied;

    public float CurrentValue
    {
        get { return currentValue; }
        set
        {
            // An assignment of the same value exits early, so neither the event nor the progress
            // update repeats.
            if (currentValue == value)
                return;

            currentValue = value;

            if (currentValue >= conditionValue)
            {
                if (ConditionSatisfied != null)
                    ConditionSatisfied();
            }

            // Current 30, condition 100 and scale 2 give 0.6; current 60 gives 1.2, which is
            // clamped to 1.
            FeverTimeProgress = Mathf.Clamp01(currentValue / conditionValue * viewDataScale);
        }
    }

    public static FeverTimeViewModel Instance
    {
        get
        {
            if (!instance && !executeOnce)
            {
                instance = FindObjectOfType<FeverTimeViewModel>();
                executeOnce = true;
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
        executeOnce = false;
    }

    void Start()
    {
        BindingManager manager = BindingManager.Instance;
        manager.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager manager = BindingManager.Instance;
        manager.RemoveSource(this);
    }

    [ContextMenu("AddValue")]
    public void AddValue()
    {
        // Context-menu helper that adds one through the setter, so the event and progress update
        // apply.
        CurrentValue = CurrentValue + 1;

        Debug.LogFormat("{0:#,0}", 10000);
    }
}
