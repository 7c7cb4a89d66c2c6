/*
 * Config row for one playable character: its actor and mecha links, display texts and assets,
 * grade, starting level, purchase prices, and attack and skill IDs. ItemType and ItemID are
 * properties that implement IItemData, while the rest are public fields.
 */
using System.Collections.Generic;

namespace Gravity.IxvoVia
{
    //角色
    public class CharacterItemData : IItemData
    {
        public uint ActorID;
        public CharacterEnum Character;
        public string MechaID;

        #region Display
        public string IconName;
        public string AssetName;
        public string Name;
        public string Phrase;
        public string Description;
        public string BagDescription;
        #endregion

        public MechaSlot Grade;
        public int InitLevel;
        //购买价格
        public List<Payment> Payments;
        public string AttackID;
        public string SkillID;

        #region IItemData
        public ItemType ItemType { get; set; }
        public string ItemID { get; set; }
        #endregion
    }
}
