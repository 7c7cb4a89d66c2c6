/*
 * Carries a pet entry's six fields, including its experience counters, and sends only the changed
 * ones. Setter indices 0 to 5 pair with mask bits 0x01 to 0x20. Serialize writes the byte mask and
 * then each flagged value in field order, and resets the mask. Deserialize reads them back in the
 * same order, assigning through the setters so each arriving value raises PropertyChanged.
 */
using System;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class PetItem : MarkableObject, INotifyPropertyChanged, IMessage, INetworkObject
    {
        private string itemID;
        private int level;
        private int starLevel;
        private bool isNew;
        private int exp;
        private int totalExp;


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

        public int StarLevel
        {
            get
            {
                return starLevel;
            }
            set
            {
                this.SetProperty(ref starLevel, value, 2);
                NotifyPropertyChanged("StarLevel");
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
                this.SetProperty(ref isNew, value, 3);
                NotifyPropertyChanged("IsNew");
            }
        }

        public int Exp
        {
            get
            {
                return exp;
            }
            set
            {
                this.SetProperty(ref exp, value, 4);
                NotifyPropertyChanged("Exp");
            }
        }

        public int TotalExp
        {
            get
            {
                return totalExp;
            }
            set
            {
                // Index 5 is the last one in use. The one-byte mask written by Serialize can hold
                // indices up to 7, so two more fields fit before the header must be widened.
                this.SetProperty(ref totalExp, value, 5);
                NotifyPropertyChanged("TotalExp");
            }
        }


        public void Serialize(NetBuffer buffer)
        {
            // Example: a change to Exp alone produces mask 0x10 and one Int32. If Exp and TotalExp
            // both change, the mask is 0x30, followed by Exp and then TotalExp.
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
                buffer.Write(StarLevel);
            }

            if ((dirtyFlags & 0x00000008) != 0)
            {
                buffer.Write(IsNew);
            }

            if ((dirtyFlags & 0x00000010) != 0)
            {
                buffer.Write(Exp);
            }

            if ((dirtyFlags & 0x00000020) != 0)
            {
                buffer.Write(TotalExp);
            }

            // Zeroing the mask ties each change to a single Serialize call. The receiver therefore
            // has to apply every message, or it will be missing values that are not sent again.
            dirtyFlags = 0x00000000;
        }

        public void Deserialize(NetBuffer buffer)
        {
            // The header is read as a single byte to match the cast in Serialize; reading a wider
            // integer here would consume field data as part of the mask.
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
                StarLevel = buffer.ReadInt32();
            }

            // ReadBoolean mirrors the bool Write at the same position in Serialize.
            if ((dirtyFlags & 0x00000008) != 0)
            {
                IsNew = buffer.ReadBoolean();
            }

            if ((dirtyFlags & 0x00000010) != 0)
            {
                Exp = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000020) != 0)
            {
                TotalExp = buffer.ReadInt32();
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
