/// <summary>
/// 设置上报方式。
/// </summary>
public enum DCReportMode
{
    /// <summary>
    /// 以应用启动默认方式。
    /// </summary>
    DC_DEFAULT = 1,

    /// <summary>
    /// 调用后再积累一批数据上报。
    /// </summary>
    DC_AFTER_LOGIN = 2
}
