/*
 * Bindable model of one in-game task. It holds a KPI type, a comparison rule and a target stored
 * in MaxProgress, and it tracks progress while keeping display strings and a done flag in sync for
 * UI binding. Progress arrives through DataUpdateNotify or DataAddNotify, both of which go through
 * the CurrentDoneProgress setter. That setter re-evaluates completion with CheckDone, takes an
 * optional dependency task into account and rebuilds the colored progress text. UpdateDescIconName
 * stores a format string that later progress updates wrap around the numbers, so text built before
 * that call lacks the wrapper.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameTaskModel : BindableObject
{
    const string HasDoneDesc = "<color=#00FF36FF>"+"已完成"+"</color>";
    //目标类型
    public KPIType dataType;
    //比较方式
    public KPICompleteFunction completeFunction;
    //描述的样式
    public string descFormater;
    [SerializeField]
    string taskName;
    [SerializeField]
    string iconName;
    //是否已完成
    bool isDone = false;
    //完成比例
    float doneRatio = 0.0f;
    [SerializeField]
    float currentDoneProgress = 0.0f;
    //依赖目标
    internal GameTaskModel dependencyTarget;
    float maxProgress = 0.0f;
    bool shouldDisplay = false;
    string description;
    /// <summary>
    /// Raised from the IsDone setter with the new value whenever the done flag changes.
    /// </summary>
    BooleanEvent fxPlayEvent=new BooleanEvent();
    public GameTaskModel()
    {

    }
    /// <summary>
    /// A null config leaves the defaults, including a null RewardsList; setting MaxProgress here
    /// also builds the first Description and ProgressDesc.
    /// </summary>
    public GameTaskModel(KPIConfig config, float targetValue)
    {
        if (config == null) return;
        this.dataType = config.Type;
        this.completeFunction = config.Function;
        this.MaxProgress = targetValue;
        this.RewardsList = new ObservableList<RewardItemModel>();
    }

    public BooleanEvent FxPlayEvent
    {
        get { return fxPlayEvent; }
        set { SetProperty(ref fxPlayEvent, value, "FxPlayEvent"); }
    }

    string progressDesc;
    string formater;
    public float TotalProgress
    {
        get { return totalProgress; }
        set { SetProperty(ref totalProgress, value, "TotalProgress"); }
    }

    ObservableList<RewardItemModel> rewardsList;
    public ObservableList<RewardItemModel> RewardsList
    {
        get { return rewardsList; }
        set { SetProperty(ref rewardsList, value, "RewardsList"); }
    }

    string taskIconName;
    public string TaskIconName
    {
        get { return taskIconName; }
        set { SetProperty(ref taskIconName, value, "TaskIconName"); }
    }

    //达标值
    int targetValue = 0;
    public int TargetValue
    {
        get { return targetValue; }
        set { SetProperty(ref targetValue, value, "TargetValue"); }
    }

    float totalProgress = 0f;


    #region 需要绑定的数据 Start
    public string ProgressDesc
    {
        get { return progressDesc; }
        set { SetProperty(ref progressDesc, value, "ProgressDesc"); }
    }

    public float MaxProgress
    {
        get { return maxProgress; }
        set
        {
            // Strings are rebuilt only when SetProperty returns true.
            if (!SetProperty(ref maxProgress, value, "MaxProgress"))
            {
                return;
            }
            Description = string.Format("{0}", maxProgress);
            // This local format shadows the formater field, so the stored wrapper is not applied
            // here; values are truncated by int casts, so 7.9 of 10 shows as 7/10.
            string formater = "<color=yellow>{0}</color>/{1}";
            ProgressDesc = string.Format(formater, (int)currentDoneProgress, (int)maxProgress);
        }
    }

    public string Description { get { return description; } set { SetProperty(ref description, value, "Description"); } }

    public string IconName { get { return iconName; } set { SetProperty(ref iconName, value, "IconName"); } }
    public string TaskName { get { return taskName; } set { SetProperty(ref taskName, value, "TaskName"); } }

    /// <summary>
    /// FxPlayEvent fires only when SetProperty reports a change, passing true on completion and
    /// false when completion is lost.
    /// </summary>
    public bool IsDone { get { return isDone; } set { if (SetProperty(ref isDone, value, "IsDone")) { FxPlayEvent.Invoke(value); } } }
    public float DoneRatio { get { return doneRatio; } set { SetProperty(ref doneRatio, value, "DoneRatio"); } }
    public float CurrentDoneProgress
    {
        get { return currentDoneProgress; }
        set
        {
            // Equal values return early, so DataUpdateNotify with onlyApplyMax does no further
            // work when the maximum is unchanged.
            if (currentDoneProgress == value) return;
            SetProperty(ref currentDoneProgress, value, "CurrentDoneProgress");
            if (CheckDone())
            {
                // With a dependency, this task becomes done only if the dependency also passes its
                // own CheckDone, and then both are marked done; if only this task passes, IsDone
                // keeps its previous value.
                if (dependencyTarget == null)
                    this.IsDone = true;
                else if (dependencyTarget.CheckDone())
                {
                    this.IsDone = true;
                    dependencyTarget.IsDone = true;
                }
            }
            else
            {
                this.IsDone = false;
            }

            // Text is rebuilt only for KPI types that the task view model lists; without a
            // TaskViewModel every type counts as listed.
            bool isContainItem = TaskViewModel.Instance != null ? TaskViewModel.Instance.CheckContainsTask(dataType) : true;
            if (!isContainItem) return;

            // GoalZone tasks show their Description instead of numbers.
            if (this.dataType == KPIType.GoalZone) {
                ProgressDesc = Description;
            } else {
                bool cDone = CheckDone();
                string formaterDesc = string.Empty;
                if (this.dataType == KPIType.TimeTicks && cDone)
                {
                    formaterDesc = "<color=white>{0:}</color>/{1}";
                }
                else
                {
                    // Example: with GreaterEqual, progress 3.6 and max 10, the task is not done
                    // and the text reads <color=red>4</color>/10 after rounding; at 10 the whole
                    // pair turns green, and a finished TimeTicks task shows a white current value
                    // instead.
                    formaterDesc = !cDone ? "<color=red>{0:}</color>/{1}" : "<color=#00ff36ff>{0:}/{1}</color>";
                }
                ProgressDesc = string.Format(formaterDesc, Mathf.RoundToInt(currentDoneProgress), Mathf.RoundToInt(maxProgress));

                // A format stored by UpdateDescIconName wraps the pair, so with Catch {0} the
                // result is Catch <color=red>4</color>/10.
                if (!string.IsNullOrEmpty(formater))
                {
                    ProgressDesc = string.Format(formater, ProgressDesc);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same comparisons as CheckDone() but against the given value instead of MaxProgress;
    /// Equal and NotEqual compare floats exactly, and any unknown rule counts as not done.
    /// </summary>
    public bool CheckDone(float overrideTargetValue)
    {
        switch (completeFunction)
        {
            case KPICompleteFunction.Never:
                return false;
            case KPICompleteFunction.Less:
                return currentDoneProgress < overrideTargetValue;
            case KPICompleteFunction.LessEqual:
                return currentDoneProgress <= overrideTargetValue;
            case KPICompleteFunction.Greater:
                return currentDoneProgress > overrideTargetValue;
            case KPICompleteFunction.GreaterEqual:
                return currentDoneProgress >= overrideTargetValue;
            case KPICompleteFunction.Equal:
                return currentDoneProgress == overrideTargetValue;
            case KPICompleteFunction.NotEqual:
                return currentDoneProgress != overrideTargetValue;
            case KPICompleteFunction.Always:
                return true;
            default:
                break;
        }
        return false;
    }
    public bool CheckDone()
    {
        switch (completeFunction)
        {
            case KPICompleteFunction.Never:
                return false;
            case KPICompleteFunction.Less:
                return currentDoneProgress < MaxProgress;
            case KPICompleteFunction.LessEqual:
                return currentDoneProgress <= MaxProgress;
            case KPICompleteFunction.Greater:
                return currentDoneProgress > MaxProgress;
            case KPICompleteFunction.GreaterEqual:
                return currentDoneProgress >= MaxProgress;
            case KPICompleteFunction.Equal:
                return currentDoneProgress == MaxProgress;
            case KPICompleteFunction.NotEqual:
                return currentDoneProgress != MaxProgress;
            case KPICompleteFunction.Always:
                return true;
            default:
                break;
        }
        return false;
    }
    public bool ShouldDisplay
    {
        get { return shouldDisplay; }
        set { SetProperty(ref shouldDisplay, value, "ShouldDisplay"); }
    }

    #endregion 需要绑定的数据 End

    public void DataUpdateNotify(float data, bool onlyApplyMax = false)
    {
        if (!onlyApplyMax)
        {
            this.CurrentDoneProgress = data;
        }
        else {
            // onlyApplyMax keeps the higher value: with progress 5, data 3 leaves 5 and data 8
            // sets 8.
            this.CurrentDoneProgress = data > this.CurrentDoneProgress ? data : this.CurrentDoneProgress;
        }
    }

    public void DataAddNotify(float data)
    {
        // Goes through the setter, so adding also re-checks completion and rebuilds the text;
        // adding 0 changes nothing.
        this.CurrentDoneProgress += data;
    }

    public void UpdateDescIconName(string desc, string iconName)
    {
        if (dataType == KPIType.GoalZone)
        {
            // GoalZone shows desc as given; the other types place the raw, unrounded current/max
            // pair into desc's {0}.
            ProgressDesc = desc;
        }
        else if (dataType == KPIType.TimeTicks)
        {
            this.ProgressDesc = string.Format("<color=white>{0:}</color>/{1}", currentDoneProgress, MaxProgress);
            this.ProgressDesc = string.Format(desc, this.ProgressDesc);
        }
        else
        {
            this.ProgressDesc = string.Format("<color=red>{0:}</color>/{1}", currentDoneProgress, MaxProgress);
            this.ProgressDesc = string.Format(desc, this.ProgressDesc);
        }

        // Description formats desc with the target, and desc is kept as formater so later progress
        // changes reuse it.
        this.Description = string.Format(desc, this.MaxProgress);
        this.IconName = iconName;
        this.TaskIconName = iconName;
        this.formater = desc;
    }

    public void UpdateTargetValue(int targetValue)
    {
        // Only updates the bound TargetValue; completion checks use MaxProgress, not this value.
        this.TargetValue = targetValue;
    }
}
