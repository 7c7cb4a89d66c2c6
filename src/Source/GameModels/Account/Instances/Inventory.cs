/*
 * Keeps the player's owned items in six dictionaries keyed by item ID, one per kind: power-ups,
 * shop pickups, characters, mechas, pets and fragments. All six live inside one
 * InventoryMessageEx, so the add, get, remove and clear methods change exactly what
 * GetMessageBuffer later serializes. Characters, mechas, pets and pickups are unique: adding one
 * that exists logs an error and changes nothing. Fragments and power-ups stack instead, creating
 * an entry on first add and then raising its count. Lookups by key return null when the ID is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lidgren.Network;
using UnityEngine;

namespace Gravity.IxvoVia
{
    public class Inventory : MarkableObject
    {
        /// <summary>
        /// Single store behind every property; properties return its dictionaries directly, so
        /// callers that mutate them mutate the serialized data.
        /// </summary>
        private InventoryMessageEx message;

        public Inventory()
        {
            message = new InventoryMessageEx();
        }

        /// <summary>
        /// One logger shared by all instances, named after the declaring type found through
        /// reflection.
        /// </summary>
        static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties

        /// <summary>
        /// 道具
        /// </summary>
        public Dictionary<string, PowerUpItem> PowerUpItems
        {
            get{ return message.PowerUpItems; }
            // Each setter passes the current dictionary, the new one, an assignment callback and
            // an index to SetProperty; the six properties use indices 0 to 5, and a new property
            // needs an unused one.
            set{ SetProperty(message.PowerUpItems, value, (x) => message.PowerUpItems = x, 0); }
        }

        /// <summary>
        /// 商店抽卡道具
        /// </summary>
        public Dictionary<string, PickUpItem> PickUpItems
        {
            get{ return message.PickUpItems; }
            set{ SetProperty(message.PickUpItems, value, (x) => message.PickUpItems = x, 1); }
        }

        /// <summary>
        /// 角色
        /// </summary>
        public Dictionary<string, CharacterItem> CharacterItems
        {
            get{ return message.CharacterItems; }
            set{ SetProperty(message.CharacterItems, value, (x) => message.CharacterItems = x, 2); }
        }

        /// <summary>
        /// 机甲
        /// </summary>
        public Dictionary<string, MechaItem> MechaItems
        {
            get{ return message.MechaItems; }
            set{ SetProperty(message.MechaItems, value, (x) => message.MechaItems = x, 3); }
        }

        /// <summary>
        /// 机械兽
        /// </summary>
        public Dictionary<string, PetItem> PetItems
        {
            get{ return message.PetItems; }
            set{ SetProperty(message.PetItems, value, (x) => message.PetItems = x, 4); }
        }

        /// <summary>
        /// 碎片
        /// </summary>
        public Dictionary<string, FragmentItem> FragmentItems
        {
            get{ return message.FragmentItems; }
            set{ SetProperty(message.FragmentItems, value, (x) => message.FragmentItems = x, 5); }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Rejects a character whose ItemID is already present by scanning the stored values; a new
        /// one starts at the data's InitLevel, takes its ActorID and is flagged IsNew.
        /// </summary>
        public void AddCharacter(CharacterItemData itemData)
        {
            var item = GetCharacterItemByItemID(itemData.ItemID);
            if (item != null)
            {
                logger.Error("Add duplicated character {0}", itemData.ItemID);
                return;
            }
            item = new CharacterItem()
            {
                ItemID = itemData.ItemID,
                Level = itemData.InitLevel,
                IsNew = true,
                ActorID = itemData.ActorID
            };
            // Stored under its ItemID so GetCharacterItem and GetItem can find it by key.
            CharacterItems.Add(itemData.ItemID, item);
        }

        /// <summary>
        /// Same duplicate rule as characters; a new mecha copies its initial level, star level and
        /// runes level from the item data.
        /// </summary>
        public void AddMecha(MechaItemData itemData)
        {
            var item = GetMechaItemByItemID(itemData.ItemID);
            if (item != null)
            {
                logger.Error("Add duplicated mecha {0}", itemData.ItemID);
                return;
            }
            item = new MechaItem()
            {
                ItemID = itemData.ItemID,
                Level = itemData.InitLevel,
                StarLevel = itemData.InitStarLevel,
                RunesLevel = itemData.InitRunesLevel,
                IsNew = true
            };
            MechaItems.Add(itemData.ItemID, item);
        }

        /// <summary>
        /// Unlike characters and mechas, a new pet ignores any initial values in the data and
        /// always starts at level 1, star level 1.
        /// </summary>
        public void AddPet(PetItemData itemData)
        {
            var item = GetPetItemByItemID(itemData.ItemID);
            if (item != null)
            {
                logger.Error("Add duplicated pet {0}", itemData.ItemID);
                return;
            }
            item = new PetItem()
            {
                ItemID = itemData.ItemID,
                Level = 1,
                StarLevel = 1,
                IsNew = true
            };
            PetItems.Add(item.ItemID, item);
        }

        /// <summary>
        /// Creates the fragment entry with a count of zero on first use, then adds the amount,
        /// which may be negative.
        /// </summary>
        public void AddFragment(FragmentItemData itemData, int amount)
        {
            var item = GetFragmentItemByItemID(itemData.ItemID);
            if (item == null)
            {
                item = new FragmentItem() { ItemID = itemData.ItemID, Count = 0 };
                FragmentItems.Add(item.ItemID, item);
            }
            if (amount >= 0)
                amount = Math.Max(0, amount);
            // Only the lower bound is enforced: a count of 3 with amount -5 gives -2 and is stored
            // as 0, while 3 with amount 4 gives 7; fragments have no upper cap.
            int count = item.Count + amount;
            item.Count = count < 0 ? 0 : count; // min = zero
        }

        /// <summary>
        /// Each call adds exactly one power-up to the existing count and clamps the result to 0
        /// through Config.MaxItemCount, so 9998 becomes 9999 and 9999 stays 9999.
        /// </summary>
        public void AddPowerUpItem(PowerUpItemData itemData)
        {
            var item = GetPowerUpItemByItemID(itemData.ItemID);
            if (item == null)
            {
                item = new PowerUpItem() { ItemID = itemData.ItemID };
                PowerUpItems.Add(item.ItemID, item);
            }
            int amount = Mathf.Clamp(item.Count + 1, 0, Config.MaxItemCount);
            item.Count = amount;
        }

        /// <summary>
        /// Pickup items are unique; a duplicate only logs an error, and a new one starts at level
        /// 1.
        /// </summary>
        public void AddPickUpItem(PickUpItemData itemData)
        {
            var item = GetPickUpItemByItemID(itemData.ItemID);
            if (item != null)
            {
                logger.Error("Add duplicated pickup item {0}", itemData.ItemID);
                return;
            }
            item = new PickUpItem() { ItemID = itemData.ItemID, Level = 1 };
            PickUpItems.Add(item.ItemID, item);
        }

        /// <summary>
        /// Searches categories in a fixed order (power-up, pickup, character, mecha, pet, fragment)
        /// and returns the first hit, so an ID present in two dictionaries resolves to the earlier
        /// category; returns null when no category has it.
        /// </summary>
        public INetworkObject GetItem(string itemID)
        {
            INetworkObject item = null;
            item = GetPowerUpItem(itemID);
            if (item != null)
                return item;
            item = GetPickUpItem(itemID);
            if (item != null)
                return item;
            item = GetCharacterItem(itemID);
            if (item != null)
                return item;
            item = GetMechaItem(itemID);
            if (item != null)
                return item;
            item = GetPetItem(itemID);
            if (item != null)
                return item;
            item = GetFragmentItem(itemID);
            if (item != null)
                return item;
            return item;
        }

        /// <summary>
        /// Keyed lookup that yields null instead of throwing when the ID is absent; a null ID makes
        /// the dictionary throw.
        /// </summary>
        public PowerUpItem GetPowerUpItem(string itemID)
        {
            PowerUpItem item = null;
            if (!PowerUpItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        /// <summary>
        /// Linear scan comparing each stored item's ItemID field rather than the key, returning the
        /// first match or null; the Add methods use these scans for their duplicate checks.
        /// </summary>
        public PowerUpItem GetPowerUpItemByItemID(string itemID)
        {
            var item = PowerUpItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        public PickUpItem GetPickUpItem(string itemID)
        {
            PickUpItem item = null;
            if (!PickUpItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        public PickUpItem GetPickUpItemByItemID(string itemID)
        {
            var item = PickUpItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        public CharacterItem GetCharacterItem(string itemID)
        {
            CharacterItem item = null;
            if (!CharacterItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        public CharacterItem GetCharacterItemByItemID(string itemID)
        {
            var item = CharacterItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        public MechaItem GetMechaItem(string itemID)
        {
            MechaItem item = null;
            if (!MechaItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        public MechaItem GetMechaItemByItemID(string itemID)
        {
            var item = MechaItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        public PetItem GetPetItem(string itemID)
        {
            PetItem item = null;
            if (!PetItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        public PetItem GetPetItemByItemID(string itemID)
        {
            var item = PetItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        public FragmentItem GetFragmentItem(string itemID)
        {
            FragmentItem item = null;
            if (!FragmentItems.TryGetValue(itemID, out item))
                return null;
            return item;
        }

        public FragmentItem GetFragmentItemByItemID(string itemID)
        {
            var item = FragmentItems.Values.FirstOrDefault((x) => x.ItemID == itemID);
            return item;
        }

        /// <summary>
        /// Removes by key; a missing ID only logs a warning and the inventory stays as it was.
        /// </summary>
        public void RemoveFragmentItem(string itemID)
        {
            var result = FragmentItems.Remove(itemID);
            if (!result)
                logger.Warn("RemoveFragmentItem {0} failed.", itemID);
        }

        /// <summary>
        /// Removes from MechaItems by key, with the same warning on a missing ID.
        /// </summary>
        public void RemoveEquipmentItem(string itemID)
        {
            var result = MechaItems.Remove(itemID);
            if (!result)
                logger.Warn("RemoveEquipmentItem {0} failed.", itemID);
        }

        public void RemovePowerUpItem(string itemID)
        {
            var result = PowerUpItems.Remove(itemID);
            if (!result)
                logger.Warn("RemovePowerUpItem {0} failed.", itemID);
        }


        /// <summary>
        /// Needs NetworkCore.Instance.Client to exist; the returned buffer holds the six
        /// dictionaries as they are at the moment of the call.
        /// </summary>
        public NetBuffer GetMessageBuffer()
        {
            var msg = NetworkCore.Instance.Client.CreateMessage();
            message.Serialize(msg);
            return msg;
        }

        /// <summary>
        /// Empties each dictionary in place instead of assigning new ones, so no setter and no
        /// SetProperty call runs.
        /// </summary>
        public void Clear()
        {
            PowerUpItems.Clear();
            PickUpItems.Clear();
            CharacterItems.Clear();
            MechaItems.Clear();
            PetItems.Clear();
            FragmentItems.Clear();
        }

        #endregion
    }
}
