/*
 * Holds a mecha's base record: its icon, asset and display names, owning character and
 * descriptions. It also gives the starting level, evolution level and runes level, the levels that
 * unlock evolution and runes, its grade and its active skill ID.
 */
using Gravity.ExcelSerializer;
namespace Gravity.IxvoVia
{
    //各个机甲的基本信息
    public class MechaItemData : IItemData
    {
        //图标名字
        [DisplayName("图标名")]
        public string IconName;
        //资源名
        [DisplayName("资源名")]
        public string AssetName;
        //机甲名字
        [DisplayName("机甲名")]
        public string Name;
        //机甲的角色名
        [DisplayName("所属角色ID")]
        public string CharacterID;
        //解锁进化等级
        [DisplayName("进化解锁等级")]
        public int UnlockEvoleLevel;
        //解锁附魔等级
        [DisplayName("附魔解锁等级")]
        public int UnlockRunesLevel;
        //机甲的描述
        [DisplayName("描述")]
        public string Description;
        //背包描述
        [DisplayName("背包描述")]
        public string BagDescription;
        //初始默认等级
        [DisplayName("初始等级")]
        public int InitLevel;
        //初始进化等级
        [DisplayName("初始进化等级")]
        public int InitStarLevel;
        //初始附魔等级
        [DisplayName("初始附魔等级")]
        public int InitRunesLevel;
        //机甲阶级
        [DisplayName("阶级")]
        public MechaSlot Grade;
        //主动技能
        [DisplayName("主动技能Type")]
        public string ActiveSkillID;

        #region IItemData
        /// <summary>
        /// ItemType and ItemID are the IItemData members; unlike the fields above, they carry no
        /// DisplayName label.
        /// </summary>
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
