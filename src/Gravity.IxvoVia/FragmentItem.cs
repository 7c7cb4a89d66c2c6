/*
 * Carries a fragment entry's ItemID and Count and sends only the changed ones. Serialize writes a
 * byte mask (0x01 for ItemID, 0x02 for Count), then the flagged values, then clears the mask.
 * Deserialize reads back in the same order and assigns through the setters.
 */
using System;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class FragmentItem : MarkableObject, INotifyPropertyChanged, IMessage, INetworkObject
    {
        private string itemID;
        private int count;


        public string ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                this.SetProperty(ref itemID, value, 0);
                NotifyPropertyChanged("ItemID");
            }
        }
        
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                this.SetProperty(ref count, value, 1);
                NotifyPropertyChanged("Count");
            }
        }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write((byte)dirtyFlags);

            if ((dirtyFlags & 0x00000001) != 0)
            {
                buffer.Write(ItemID);
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                buffer.Write(Count);
            }

            // The mask is reset after writing so the same change is not sent twice; a call made
            // right after another carries only a zero byte.
            dirtyFlags = 0x00000000;
        }

        public void Deserialize(NetBuffer buffer)
        {
            var dirtyFlags = buffer.ReadByte();

            if ((dirtyFlags & 0x00000001) != 0)
            {
                ItemID = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                Count = buffer.ReadInt32();
            }
        }

        public event Action<object, string> PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot turn the invocation into a null call.
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, propertyName);
            }
        }
    }
}
