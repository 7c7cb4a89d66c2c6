namespace Gravity.IxvoVia
{
    /// <summary>
    /// Values are positional, with BeastMountain at 0. Reordering changes which chapter a stored
    /// number means.
    /// </summary>
    public enum LevelChapter
    {
        BeastMountain,		//野兽山脉
        DragonPool,		//龙神潭
        DragonValley,		//龙神谷
    }
}
