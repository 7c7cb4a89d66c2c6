/*
 * Reward names an amount of one item by its type and ID, and converts to and from
 * ItemReferenceData.
 */
namespace Gravity.IxvoVia
{
    public class Reward
    {
        public ItemType ItemType;
        public string ItemID;
        public int Amount;
        /// <summary>
        /// The empty constructor leaves ItemID null and Amount zero.
        /// </summary>
        public Reward()
        {

        }

        public Reward(ItemType itemType, string itemID, int amount)
        {
            this.ItemType = itemType;
            this.ItemID = itemID;
            this.Amount = amount;
        }

        /// <summary>
        /// Copies the reference's type and ID; itemRef must not be null, since it is dereferenced.
        /// </summary>
        public Reward(ItemReferenceData itemRef, int amount)
        {
            this.ItemType = itemRef.ItemType;
            this.ItemID = itemRef.ItemID;
            this.Amount = amount;
        }

        /// <summary>
        /// Builds a new reference on each call; because ItemReferenceData compares by value,
        /// results of separate calls still compare equal.
        /// </summary>
        public ItemReferenceData GetItemRef()
        {
            return new ItemReferenceData(this.ItemType, this.ItemID);
        }
    }

}
