/*
 * Identifies an item by the pair of its ItemType and ItemID, with value equality over that pair.
 * Two references built separately for the same item compare equal, hash alike and can serve as
 * dictionary keys or in == checks. Both fields are set once in the constructor and are only
 * exposed through getters.
 */
using System;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// 物品索引数据
    /// </summary>
    public class ItemReferenceData : IItemData, IEquatable<ItemReferenceData>
    {
        // 物品类型
        private ItemType itemType;
        // 物品ID
        private string itemID;

        /// <summary>
        /// 物品引用
        /// </summary>
        /// <param name="itemType">物品类型</param>
        /// <param name="itemID">物品ID</param>
        public ItemReferenceData(ItemType itemType, string itemID)
        {
            this.itemType = itemType;
            this.itemID = itemID;
        }

        public ItemType ItemType
        {
            get { return itemType; }
        }

        public string ItemID
        {
            get { return itemID; }
        }

        /// <summary>
        /// 相等
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ItemReferenceData other)
        {
            if (other == null)
            {
                return false;
            }

            // Both fields must match, and itemID is dereferenced here, so a reference built with a
            // null ID cannot be the receiver.
            if (itemType.Equals(other.itemType) && itemID.Equals(other.itemID))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The as cast yields null for any other type, so objects of other types compare
            // unequal instead of throwing.
            ItemReferenceData objAsPoint = obj as ItemReferenceData;
            if (objAsPoint == null)
            {
                return false;
            }
            else
            {
                return Equals(objAsPoint);
            }
        }

        public override int GetHashCode()
        {
            // This XORs the two field hashes, so equal references, which share both fields, get
            // the same hash; itemID is dereferenced here too.
            return itemType.GetHashCode() ^ itemID.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[ItemReferenceData: ItemType={0}, ItemID={1}]", itemType, itemID);
        }

        public static bool operator ==(ItemReferenceData lhs, ItemReferenceData rhs)
        {
            // The object casts stop this null check from calling this operator again; when either
            // side is null, Object.Equals is true only if both sides are null.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return System.Object.Equals(lhs, rhs);
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(ItemReferenceData lhs, ItemReferenceData rhs)
        {
            if (((object)lhs == null) || ((object)rhs == null))
            {
                // This is == negated case by case, so the two operators never disagree.
                return (!System.Object.Equals(lhs, rhs));
            }

            return !(lhs.Equals(rhs));
        }
    }
}
