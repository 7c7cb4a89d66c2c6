/// <summary>
/// Explicit values 1 to 6; 0 is unused, so default(DCTaskType) names no task type.
/// </summary>
public enum DCTaskType
{
    ///<summary>
    ///新手引导
    ///</summary>
    DC_GuideLine = 1,
    ///<summary>
    ///主线
    ///</summary>
    DC_MainLine = 2,
    ///<summary>
    ///支线
    ///</summary>
    DC_BranchLine = 3,
    ///<summary>
    ///日常
    ///</summary>
    DC_Daily = 4,
    ///<summary>
    ///限时活动
    ///</summary>
    DC_Activity = 5,
    ///<summary>
    ///其它
    ///</summary>
    DC_Other = 6
}
