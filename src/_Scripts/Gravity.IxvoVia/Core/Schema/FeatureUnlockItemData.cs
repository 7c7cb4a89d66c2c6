/*
 * Two records for feature unlocking: an item that carries the flag of the feature it opens, and a
 * mission that names a feature and a target value.
 */
namespace Gravity.IxvoVia
{
    //功能解锁道具
    public class FeatureUnlockItemData : IItemData
    {
        public FeatureUnlockFlag FeatureUnlockFlag;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }

    //功能解锁任务
    public class FeatureUnlockMissionData
    {
        public int MissionID;
        public FeatureUnlockFlag Feature;
        public int TargetValue;
    }
}
