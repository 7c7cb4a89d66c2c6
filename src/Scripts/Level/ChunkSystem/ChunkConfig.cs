using Gravity.ExcelSerializer;
using UnityEngine;

public enum ChunkGroup
{
    [ExcelName("缓和")]
    GroupElude = 0,
    [ExcelName("战斗")]
    GroupFight = 1,
    [ExcelName("混合")]
    GroupMixture = 2,
    [ExcelName("收集")]
    GroupCollect = 3,
    [ExcelName("宝箱")]
    GroupChest = 4,
    [ExcelName("Boost")]
    GroupFever = 5,
    [ExcelName("场景切换")]
    GroupSceneChange = 6,
    [ExcelName("怪物玩法")]
    GroupEnemy = 7,
    [ExcelName("Boss")]
    GroupBoss = 8,
    [ExcelName("Boss拓展段落")]
    GroupBossChunk = 9,
}
public enum ChunkStyle
{
    [ExcelName("森林")]
    Forest = 0,
    [ExcelName("沙漠")]
    Canyon = 1,
    [ExcelName("雪林")]
    IceWorld = 2,
}
