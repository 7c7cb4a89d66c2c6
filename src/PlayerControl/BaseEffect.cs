/*
 * Keeps a countdown for a timed player effect and exposes its state as bindable properties for the
 * UI. Setting CurrentTimer recomputes IsTimeEnd, DownCount and DownCountRatio. DownCount in turn
 * picks the countdown colour and fires the hint animation. OnAddEffect scales the serialized
 * duration by a global scale parameter and starts the timer, OnUpdate counts it down by frame
 * time, and OnLoadData or ApplyExtraData add bonuses from shop pick-up items whose AbilityType
 * equals the name of ExtraDurationType. A duration of zero means no timer: the count is hidden,
 * OnUpdate does nothing and IsTimeEnd stays false. Removal raises EffectEnd and then destroys the
 * game object.
 */
using System;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseEffect : BindableMonoBehaviour, IParaModifiable
{
    public ParticleSystem effectFx;
    public virtual string EffectName
    {
        get { return GetType().Name; }
    }
    [SerializeField]
    private string iconName;
    [SerializeField]
    private float effectDuration;
    [SerializeField]
    private bool isDeadRemove;

    public bool markedAsRemoved;

    private bool isTimeEnd = false;
    public event Action EffectEnd;

    private float currentTimer;
    private int downCount;
    private float downCountRatio;
    private bool displayCount = false;

    readonly Color normalColor = Color.white;
    readonly Color hintColor = Color.white;
    readonly int hintCount = 4;
    public float flickerTime = 2f;

    bool disableIconView = false;
    public event Action<RectTransform> IconPositionInit;
    RectTransform iconPosition;
    bool disableSplineMove = false;

    BooleanEvent hintAnimation = new BooleanEvent();
    Color downCountColor;

    public BooleanEvent HintAnimation
    {
        get { return hintAnimation; }
        set
        {
            SetProperty(ref hintAnimation, value, "HintAnimation");
        }
    }

    public Color DownCountColor
    {
        get { return downCountColor; }
        set
        {
            SetProperty(ref downCountColor, value, "DownCountColor");
        }
    }

    public bool DisableSplineMove
    {
        get
        {
            return disableSplineMove;
        }
        set
        {
            disableSplineMove = value;
        }
    }

    public RectTransform IconPosition {
        get
        {
            return iconPosition;
        }
        set
        {
            if (SetProperty(ref iconPosition, value, "IconPosition"))
            {
                if(IconPositionInit != null)
                {
                    IconPositionInit(iconPosition);
                }
            }
        }
    }

    public virtual Gravity.IxvoVia.ModifyDataType ExtraDurationType
    {
        get
        {
            return Gravity.IxvoVia.ModifyDataType.None;
        }
    }

    protected bool flickerEnabled = false;

    public bool DisableIconView {
        get
        {
            return disableIconView;
        }

        set
        {
            SetProperty(ref disableIconView, value, "DisableIconView");
        }
    }

    public string IconName
    {
        get { return iconName; }

        set
        {
            SetProperty(ref iconName, value, "IconName");
        }
    }

    public float EffectDuration
    {
        get
        {
            return effectDuration;
        }
        set
        {
            if (SetProperty(ref effectDuration, value, "EffectDuration"))
            {
                // The count is shown only while there is a timer, so setting a zero duration hides
                // it.
                DisplayCount = effectDuration != 0f;
            }
        }
    }

    public bool IsDeadRemove
    {
        get { return isDeadRemove; }
        set
        {
            SetProperty(ref isDeadRemove, value, "IsDeadRemove");
        }
    }

    public bool IsTimeEnd
    {
        get { return isTimeEnd; }
        protected set
        {
            SetProperty(ref isTimeEnd, value, "IsTimeEnd");
        }
    }

    public float CurrentTimer
    {
        get
        {
            return currentTimer;
        }
        set
        {
            // When SetProperty reports no change, the derived values are left as they are.
            if (!SetProperty(ref currentTimer, value, "CurrentTimer"))
                return;

            // The time ends only once the timer drops strictly below zero, not at exactly zero,
            // and never for a zero duration.
            IsTimeEnd = currentTimer < 0 && EffectDuration != 0f;
            float seconds = Mathf.Clamp(currentTimer, 0f, EffectDuration);
            // The countdown is rounded up from the clamped seconds. For example, with duration 10
            // and timer 3.2 it shows 4, and with timer -0.5 it shows 0.
            DownCount = Mathf.CeilToInt(seconds);
            if(EffectDuration != 0f)
            {
                // The fraction of time left is clamped to 0..1. For example, 7.5 of 10 gives 0.75,
                // and a timer raised above the duration still gives 1.
                float ratio = Mathf.Clamp01(currentTimer / EffectDuration);
                DownCountRatio = Mathf.Clamp01(ratio);
            }
        }
    }

    public float DownCountRatio
    {
        get
        {
            return downCountRatio;
        }
        private set
        {
            SetProperty(ref downCountRatio, value, "DownCountRatio");
        }
    }

    public int DownCount
    {
        get { return downCount; }
        private set
        {
            if (!SetProperty(ref downCount, value, "DownCount"))
                return;

            // At four or fewer seconds the hint colour is used and the hint animation is invoked
            // again on every change of the count.
            if (downCount <= hintCount)
            {
                DownCountColor = hintColor;
                HintAnimation.Invoke(true);
            }
            else
            {
                DownCountColor = normalColor;
            }
        }
    }

    public bool DisplayCount
    {
        get { return displayCount; }
        set
        {
            SetProperty(ref displayCount, value, "DisplayCount");
        }
    }

    public virtual bool WillCancelOnSpecailState
    {
        get
        {
            return false;
        }
    }

    public virtual void ModifyValue(float newValue) { }

    /// <summary>
    /// Scales the requested duration by EffectDurationScale when GameData exists, then restarts the
    /// timer at the full new duration.
    /// </summary>
    public virtual void ModifyDuration(float newDuration)
    {
        GameData gd = GameData.Instance;
        if (gd != null)
        {
            newDuration *= gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectDurationScale);
        }
        EffectDuration = newDuration;
        CurrentTimer = EffectDuration;
    }

    /// <summary>
    /// Every matching item adds its CurrentValue to both the duration and the time left, so several
    /// matching items stack.
    /// </summary>
    public virtual void OnLoadData()
    {
        ObservableList<GamePickUpItemsItemModel> modelList = BagManager.Instance.ShopPickUpItemList;
        if(modelList != null)
        {
            foreach(GamePickUpItemsItemModel item in modelList)
            {
                if (item.AbilityType != ExtraDurationType.ToString())
                    continue;

                EffectDuration += item.CurrentValue;
                CurrentTimer += item.CurrentValue;
            }
        }
    }

    /// <summary>
    /// Static form of the same bonus lookup, applied to a caller's duration through ref before it
    /// is passed to ModifyDuration.
    /// </summary>
    public static void ApplyExtraData(ref float duration, Gravity.IxvoVia.ModifyDataType dataType)
    {
        ObservableList<GamePickUpItemsItemModel> modelList = BagManager.Instance.ShopPickUpItemList;
        if(modelList != null)
        {
            foreach (GamePickUpItemsItemModel item in modelList)
            {
                if (item.AbilityType != dataType.ToString())
                    continue;

                duration += item.CurrentValue;
            }
        }
    }
    
    /// <summary>
    /// Untimed effects never tick, so they stay until removed by other means.
    /// </summary>
    public virtual void OnUpdate()
    {
        if (EffectDuration == 0f)
            return;

        CurrentTimer -= Time.deltaTime;
    }

    /// <summary>
    /// This writes the field directly, so EffectDuration raises no change notification and
    /// DisplayCount is set explicitly instead. Each call multiplies the stored duration again.
    /// </summary>
    public virtual void OnAddEffect()
    {
        GameData gd = GameData.Instance;
        if (gd != null)
        {
            effectDuration *= gd.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.EffectDurationScale);
        }
        DisplayCount = EffectDuration != 0f;
        CurrentTimer = EffectDuration;
    }

    /// <summary>
    /// Listeners get EffectEnd before the game object is destroyed.
    /// </summary>
    public virtual void OnRemoveEffect()
    {
        OnEffectEnd();

        Destroy(this.gameObject);
    }

    protected void OnEffectEnd()
    {
        if (EffectEnd != null)
        {
            EffectEnd();
        }
    }
}
