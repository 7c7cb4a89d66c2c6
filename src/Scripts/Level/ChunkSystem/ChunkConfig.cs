/*
 * Chunk styles with explicit values 0 to 2 and an ExcelName label for each.
 */
using Gravity.ExcelSerializer;
using UnityEngine;

public enum ChunkStyle
{
    [ExcelName("森林")]
    Forest = 0,
    [ExcelName("沙漠")]
    Canyon = 1,
    [ExcelName("雪林")]
    IceWorld = 2,
}
