/*
 * Holds the display data for one task as a bindable object. TaskData groups tasks by KPI type, so
 * each type maps to at most one TaskModel.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class TaskModel : BindableObject
{
    private string taskName;
    private string iconName;
    private KPIType dataType;
    private bool progressAccumulable = false;
    private string taskDescription;

    /// <summary>
    /// Plain public fields: unlike the properties below, assigning them raises no change
    /// notification to bound views.
    /// </summary>
    public string conditionFormater;
    public string extraCondtionFormater;
    public float extraConditionValue;

    public string TaskName
    {
        get { return taskName; }
        // Each setter passes its own property name to SetProperty, so keep that string in step
        // when renaming a property.
        set { SetProperty(ref this.taskName, value, "TaskName"); }
    }

    public string IconName
    {
        get { return iconName; }
        set { SetProperty(ref this.iconName, value, "IconName"); }
    }

    internal KPIType DataType
    {
        get { return dataType; }
        set { SetProperty(ref this.dataType, value, "DataType"); }
    }

    public bool ProgressAccumulable
    {
        get { return progressAccumulable; }
        set { SetProperty(ref this.progressAccumulable, value, "ProgressAccumulable"); }
    }

    public string TaskDescription
    {
        get { return taskDescription; }
        set { SetProperty(ref this.taskDescription, value, "TaskDescription"); }
    }
}

public class TaskData
{
    public Dictionary<KPIType, TaskModel> taskDictionary;
}
