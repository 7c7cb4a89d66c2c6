/*
 * Holds six string-keyed inventory collections and syncs them as dictionary deltas. Each
 * observable dictionary is exposed read-only and has a private plain Dictionary partner that only
 * Serialize uses, passing both to WriteMessageDictionaryDelta. Deserialize applies incoming deltas
 * to the observable dictionaries alone, in the same section order: power-ups, pick-ups,
 * characters, mechas, pets, fragments.
 */
using System;
using System.Collections.Generic;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class InventoryMessage : MarkableObject, INotifyPropertyChanged, IMessage
    {
        private ObservableDictionary<string, PowerUpItem> powerUpItems;
        private ObservableDictionary<string, PickUpItem> pickUpItems;
        private ObservableDictionary<string, CharacterItem> characterItems;
        private ObservableDictionary<string, MechaItem> mechaItems;
        private ObservableDictionary<string, PetItem> petItems;
        private ObservableDictionary<string, FragmentItem> fragmentItems;

        /// <summary>
        /// These partner dictionaries are never exposed, and nothing in this class reads them
        /// directly. Their only use is as the second argument to WriteMessageDictionaryDelta in
        /// Serialize.
        /// </summary>
        private Dictionary<string, PowerUpItem> _powerUpItems;
        private Dictionary<string, PickUpItem> _pickUpItems;
        private Dictionary<string, CharacterItem> _characterItems;
        private Dictionary<string, MechaItem> _mechaItems;
        private Dictionary<string, PetItem> _petItems;
        private Dictionary<string, FragmentItem> _fragmentItems;


        /// <summary>
        /// Every dictionary is created up front, so the getters never return null and Serialize and
        /// Deserialize always have targets.
        /// </summary>
        public InventoryMessage()
        {
            powerUpItems = new ObservableDictionary<string, PowerUpItem>();
            _powerUpItems = new Dictionary<string, PowerUpItem>();
            pickUpItems = new ObservableDictionary<string, PickUpItem>();
            _pickUpItems = new Dictionary<string, PickUpItem>();
            characterItems = new ObservableDictionary<string, CharacterItem>();
            _characterItems = new Dictionary<string, CharacterItem>();
            mechaItems = new ObservableDictionary<string, MechaItem>();
            _mechaItems = new Dictionary<string, MechaItem>();
            petItems = new ObservableDictionary<string, PetItem>();
            _petItems = new Dictionary<string, PetItem>();
            fragmentItems = new ObservableDictionary<string, FragmentItem>();
            _fragmentItems = new Dictionary<string, FragmentItem>();

        }

        public void Serialize(NetBuffer buffer)
        {
            // This class has no tracked scalar fields and writes no mask of its own. The inherited
            // flags are simply reset, and the six dictionary sections make up the whole payload.
            dirtyFlags = 0;

            buffer.WriteMessageDictionaryDelta(powerUpItems, _powerUpItems);
            buffer.WriteMessageDictionaryDelta(pickUpItems, _pickUpItems);
            buffer.WriteMessageDictionaryDelta(characterItems, _characterItems);
            buffer.WriteMessageDictionaryDelta(mechaItems, _mechaItems);
            buffer.WriteMessageDictionaryDelta(petItems, _petItems);
            buffer.WriteMessageDictionaryDelta(fragmentItems, _fragmentItems);
        }
        
        /// <summary>
        /// Sections must be read in exactly the order Serialize writes them. Moving one line here
        /// without the matching line there would hand one section's bytes to a different
        /// dictionary.
        /// </summary>
        public void Deserialize(NetBuffer buffer)
        {
            buffer.ReadMessageDictionaryDelta(powerUpItems);
            buffer.ReadMessageDictionaryDelta(pickUpItems);
            buffer.ReadMessageDictionaryDelta(characterItems);
            buffer.ReadMessageDictionaryDelta(mechaItems);
            buffer.ReadMessageDictionaryDelta(petItems);
            buffer.ReadMessageDictionaryDelta(fragmentItems);
        }

        public event Action<object, string> PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, propertyName);
            }
        }
        
        /// <summary>
        /// Getter only: callers change the contents, never the instance, so anything subscribed to
        /// the dictionary stays attached across deserializations.
        /// </summary>
        public ObservableDictionary<string, PowerUpItem> PowerUpItems
        {
            get
            {
                return powerUpItems;
            }
        }

        public ObservableDictionary<string, PickUpItem> PickUpItems
        {
            get
            {
                return pickUpItems;
            }
        }

        public ObservableDictionary<string, CharacterItem> CharacterItems
        {
            get
            {
                return characterItems;
            }
        }

        public ObservableDictionary<string, MechaItem> MechaItems
        {
            get
            {
                return mechaItems;
            }
        }

        public ObservableDictionary<string, PetItem> PetItems
        {
            get
            {
                return petItems;
            }
        }

        public ObservableDictionary<string, FragmentItem> FragmentItems
        {
            get
            {
                return fragmentItems;
            }
        }

    }
}
