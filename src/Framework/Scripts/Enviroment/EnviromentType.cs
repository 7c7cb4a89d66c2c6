using UnityEngine;

/// <summary>
/// Declared order fixes the implicit values: Normal 0, Coast 1, Glide 2.
/// </summary>
public enum EnviromentType
{
    Normal, // 正常
    Coast,// 匀速
    Glide,// 滑行
}
