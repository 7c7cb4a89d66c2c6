/*
 * Describes a power-up item: icon, category, display text, sell price and an ability type string.
 * It records when and how the item takes effect, whether death cancels it, a value labelled as
 * duration, and the ways to obtain it.
 */
using System.Collections.Generic;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    public class PowerUpItemData : IItemData
    {
        [DisplayName("图标名")]
        public string IconName;
		/// <summary>
		/// Category carries no DisplayName label, unlike the fields around it.
		/// </summary>
		public PowerUpItemCategory Category;

		#region Display
		[DisplayName("物品名")]
        public string Name;
        [DisplayName("描述")]
        public string Description;
        [DisplayName("背包描述")]
        public string BagDescription;
		#endregion

        [DisplayName("出售价格")]
        public int SellPrice;

        [DisplayName("道具能力类型")]
        public string AbilityType;
        /// <summary>
        /// Going by their labels, effectOpportunity picks use at start or at end, and useMode picks
        /// manual or automatic use.
        /// </summary>
        [DisplayName("开局或者结束使用")]
        public EffectOpportunity effectOpportunity;
        [DisplayName("手动或者自动使用")]
        public UseMode useMode;
        [DisplayName("死亡后是否取消")]
        public bool isDeadRemove;
        [DisplayName("持续时间")]
        public float value;

        [DisplayName("获取方式")]
        public List<string> Ways;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
		#endregion

	}
}
