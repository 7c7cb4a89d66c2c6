/// <summary>
/// How important a tutorial step is: a Low step may be skipped.
/// </summary>
public enum StepImportance
{
    Low = 0,
    High = 1,
}
