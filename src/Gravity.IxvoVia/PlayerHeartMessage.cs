/*
 * Carries an Amount and a Capacity with change tracking. Serialize writes a byte mask (0x01 for
 * Amount, 0x02 for Capacity), then the flagged Int32 values, then clears the mask, and Deserialize
 * reads them back through the setters. PlayerMessage writes one instance of this class after its
 * own fields.
 */
using System;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class PlayerHeartMessage : MarkableObject, INotifyPropertyChanged, IMessage
    {
        private int amount;
        private int capacity;
        
        public int Amount
        {
            get
            {
                return amount;
            }
            set
            {
                this.SetProperty(ref amount, value, 0);
                NotifyPropertyChanged("Amount");
            }
        }

        public int Capacity
        {
            get
            {
                return capacity;
            }
            set
            {
                this.SetProperty(ref capacity, value, 1);
                NotifyPropertyChanged("Capacity");
            }
        }

        public void Serialize(NetBuffer buffer)
        {
            // If both values changed, the byte is 0x03 and two Int32 values follow; if neither
            // changed, only the zero byte is written.
            buffer.Write((byte)dirtyFlags);

            if ((dirtyFlags & 0x00000001) != 0)
            {
                buffer.Write(Amount);
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                buffer.Write(Capacity);
            }

            dirtyFlags = 0x00000000;
        }

        public void Deserialize(NetBuffer buffer)
        {
            // Fields absent from the mask keep their current values, because only flagged
            // properties are assigned.
            var dirtyFlags = buffer.ReadByte();

            if ((dirtyFlags & 0x00000001) != 0)
            {
                Amount = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                Capacity = buffer.ReadInt32();
            }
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
    }
}
