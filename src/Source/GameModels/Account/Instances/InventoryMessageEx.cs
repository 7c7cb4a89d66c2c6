/*
 * Keeps six item dictionaries and writes them to a NetBuffer as deltas, each against its own
 * snapshot dictionary of what was last sent. Serialize clears dirtyFlags and writes the six deltas
 * in a fixed order with no flag byte, so the reading side must take them in the same order. The
 * properties and Serialize are declared new and hide the base members, so which ones run depends
 * on the static type of the reference.
 */
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// The server side of InventoryMessage (what Inventory keeps): plain dictionaries that Inventory may
    /// replace. Serialize writes InventoryMessage's wire form, so the client's InventoryMessage.Deserialize
    /// reads it: each dictionary's change since the last push.
    /// </summary>
    public class InventoryMessageEx : InventoryMessage
    {
        /// <summary>
        /// Each dictionary starts empty. Assigning a replacement later leaves the readonly
        /// snapshots untouched, so the next delta compares the new dictionary against what was last
        /// sent.
        /// </summary>
        public InventoryMessageEx()
        {
            PowerUpItems = new Dictionary<string, PowerUpItem>();
            PickUpItems = new Dictionary<string, PickUpItem>();
            CharacterItems = new Dictionary<string, CharacterItem>();
            MechaItems = new Dictionary<string, MechaItem>();
            PetItems = new Dictionary<string, PetItem>();
            FragmentItems = new Dictionary<string, FragmentItem>();
        }

        public new Dictionary<string, PowerUpItem> PowerUpItems { get; set; }

        public new Dictionary<string, PickUpItem> PickUpItems { get; set; }

        public new Dictionary<string, CharacterItem> CharacterItems { get; set; }

        public new Dictionary<string, MechaItem> MechaItems { get; set; }

        public new Dictionary<string, PetItem> PetItems { get; set; }

        public new Dictionary<string, FragmentItem> FragmentItems { get; set; }

        // the keys and instances sent by the last Serialize
        private readonly Dictionary<string, PowerUpItem> _powerUpItems = new Dictionary<string, PowerUpItem>();
        private readonly Dictionary<string, PickUpItem> _pickUpItems = new Dictionary<string, PickUpItem>();
        private readonly Dictionary<string, CharacterItem> _characterItems = new Dictionary<string, CharacterItem>();
        private readonly Dictionary<string, MechaItem> _mechaItems = new Dictionary<string, MechaItem>();
        private readonly Dictionary<string, PetItem> _petItems = new Dictionary<string, PetItem>();
        private readonly Dictionary<string, FragmentItem> _fragmentItems = new Dictionary<string, FragmentItem>();

        /// <summary>
        /// Called through an InventoryMessage-typed reference, the base Serialize runs instead of
        /// this one.
        /// </summary>
        public new void Serialize(NetBuffer buffer)
        {
            dirtyFlags = 0;

            buffer.WriteMessageDictionaryDelta(PowerUpItems, _powerUpItems);
            buffer.WriteMessageDictionaryDelta(PickUpItems, _pickUpItems);
            buffer.WriteMessageDictionaryDelta(CharacterItems, _characterItems);
            buffer.WriteMessageDictionaryDelta(MechaItems, _mechaItems);
            buffer.WriteMessageDictionaryDelta(PetItems, _petItems);
            buffer.WriteMessageDictionaryDelta(FragmentItems, _fragmentItems);
        }
    }
}
