using Gravity.IxvoVia;


/// <summary>
/// Implicit values: Buttom 0, Center 1, Gacha 2.
/// </summary>
public enum ContentPosition
{
    /// <summary>
    /// 底部
    /// </summary>
    Buttom,
    /// <summary>
    /// 中间
    /// </summary>
    Center,
    /// <summary>
    /// 抽魂匣
    /// </summary>
    Gacha,
}
