/// <summary>
/// 性别。
/// </summary>
public enum DCGender
{
    /// <summary>
    /// 未知的。
    /// </summary>
    DC_UNKNOWN, // 未知

    /// <summary>
    /// 男性。
    /// </summary>
    DC_MALE, // 男

    /// <summary>
    /// 女性。
    /// </summary>
    DC_FEMALE, // 女
}
