/*
 * Carries one character entry's four fields and transmits only the ones marked as changed.
 * Serialize writes a one-byte mask using bits 0x01 to 0x08, then each flagged value in fixed
 * order, then clears the mask. Deserialize reads the mask and assigns the flagged fields through
 * their setters, so PropertyChanged fires for every received value.
 */
using System;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class CharacterItem : MarkableObject, INotifyPropertyChanged, IMessage, INetworkObject
    {
        private string itemID;
        private int level;
        private bool isNew;
        private uint actorID;


        public string ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                // The index argument lines up with the bit Serialize tests for this field: 0 to
                // 0x01, 1 to 0x02, 2 to 0x04, 3 to 0x08. A new field needs the next index and the
                // next bit in both Serialize and Deserialize.
                this.SetProperty(ref itemID, value, 0);
                NotifyPropertyChanged("ItemID");
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                this.SetProperty(ref level, value, 1);
                NotifyPropertyChanged("Level");
            }
        }

        public bool IsNew
        {
            get
            {
                return isNew;
            }
            set
            {
                this.SetProperty(ref isNew, value, 2);
                NotifyPropertyChanged("IsNew");
            }
        }
       

        public uint ActorID
        {
            get
            {
                return actorID;
            }
            set
            {
                this.SetProperty(ref actorID, value, 3);
                NotifyPropertyChanged("ActorID");
            }
        }

        public void Serialize(NetBuffer buffer)
        {
            // The mask is cast to a byte, so any bit above 0x80 is dropped. If only Level and
            // ActorID are marked, 0x0A is written, followed by an Int32 and then a UInt32.
            buffer.Write((byte)dirtyFlags);

            if ((dirtyFlags & 0x00000001) != 0)
            {
                buffer.Write(ItemID);
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                buffer.Write(Level);
            }

            if ((dirtyFlags & 0x00000004) != 0)
            {
                buffer.Write(IsNew);
            }

            if ((dirtyFlags & 0x00000008) != 0)
            {
                buffer.Write(ActorID);
            }

            // Because the mask is cleared here, a second call with no changes in between writes
            // just a zero byte.
            dirtyFlags = 0x00000000;
        }

        public void Deserialize(NetBuffer buffer)
        {
            // This local hides the inherited mask field. The reads below must follow the writer's
            // order and types exactly, or every later field is read from the wrong position.
            var dirtyFlags = buffer.ReadByte();

            if ((dirtyFlags & 0x00000001) != 0)
            {
                ItemID = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                Level = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000004) != 0)
            {
                IsNew = buffer.ReadBoolean();
            }

            if ((dirtyFlags & 0x00000008) != 0)
            {
                ActorID = buffer.ReadUInt32();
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
