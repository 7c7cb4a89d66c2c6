/*
 * Holds a player's profile state, including names, currencies, progress counters, sign-in data,
 * enum-coded status and scores, and syncs it as a delta plus two embedded messages. The twenty-two
 * tracked properties pass indices 0 to 21 to SetProperty, matching mask bits 0x01 through
 * 0x200000. Serialize writes the full mask, the flagged fields in index order, clears the mask,
 * then always appends PaymentState and PlayerHeart. Deserialize reads the mask as an Int32,
 * assigns the flagged fields through their setters and reads both embedded messages into the
 * existing instances.
 */
using System;
using Lidgren.Network;
using Lidgren.Network.Message;
using Gravity.DataBinding;

namespace Gravity.IxvoVia
{
    [MessageCodeGeneration(true, true)]
    public class PlayerMessage : MarkableObject, INotifyPropertyChanged, IMessage
    {
        /// <summary>
        /// UserID, Username and UserIcon take indices 0 to 2 (bits 0x01 to 0x04) and travel as
        /// strings.
        /// </summary>
        private string userID;
        private string username;
        private string userIcon;

        /// <summary>
        /// The attribute declares long as this field's message type. Gold exposes the field as a
        /// long, and Serialize and Deserialize move it with a long Write and ReadInt64.
        /// </summary>
        [MessagePropertyType(typeof(long))]
        private ObscuredLong gold;

        /// <summary>
        /// Diamond gets the same treatment as gold: it is exposed and transmitted as a long.
        /// </summary>
        [MessagePropertyType(typeof(long))]
        private ObscuredLong diamond;

        private string selectedCharacter;
        private string selectedPet;
        private int experience;
        private int level;
        private int activityValue;
        private DateTime lastSignTime;
        private int signDays;
        /// <summary>
        /// Enum fields such as this one travel as Int32 casts. Any Int32 that is read back is
        /// accepted, including values with no named member.
        /// </summary>
        private DailyRewardType signStage;
        private int vipLevel;
        private int levelTicketCount;
        private int levelChallengeResetMax;
        private int dailyLevelChallengeResetCount;
        private FeatureUnlockFlag featureUnlock;

        private long endlessScore;

        /// <summary>
        /// Sent as an Int32 cast under bit 0x80000 and stored here as its enum type.
        /// </summary>
        private LadderTournamentGroup currentLadderGroup;

        /// <summary>
        /// The two scores, under bits 0x40000 and 0x100000, are Int64 on the wire, so their reads
        /// must stay ReadInt64.
        /// </summary>
        private long ladderScore;

        private int generalUpgradeLevel;

        /// <summary>
        /// The embedded messages are not covered by the mask; Serialize writes them after it on
        /// every call.
        /// </summary>
        private PaymentStateMessage paymentState;

        private PlayerHeartMessage playerHeart;

        /// <summary>
        /// Both embedded messages are allocated here because Serialize and Deserialize pass these
        /// instances straight to WriteMessage and ReadMessage. Deserialize reads into the existing
        /// objects rather than creating new ones.
        /// </summary>
        public PlayerMessage()
        {
            paymentState = new PaymentStateMessage();
            playerHeart = new PlayerHeartMessage();
        }
        
        public string UserID
        {
            get
            {
                return userID;
            }
            set
            {
                this.SetProperty(ref userID, value, 0);
                NotifyPropertyChanged("UserID");
            }
        }
        
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                this.SetProperty(ref username, value, 1);
                NotifyPropertyChanged("Username");
            }
        }

        public string UserIcon
        {
            get
            {
                return userIcon;
            }
            set
            {
                this.SetProperty(ref userIcon, value, 2);
                NotifyPropertyChanged("UserIcon");
            }
        }

        /// <summary>
        /// Returns the obscured field as a long. The setter passes the long to SetProperty with
        /// index 3, which pairs with bit 0x08.
        /// </summary>
        public long Gold
        {
            get
            {
                return gold;
            }
            set
            {
                this.SetProperty(ref gold, value, 3);
                NotifyPropertyChanged("Gold");
            }
        }

        public long Diamond
        {
            get
            {
                return diamond;
            }
            set
            {
                this.SetProperty(ref diamond, value, 4);
                NotifyPropertyChanged("Diamond");
            }
        }

        public string SelectedCharacter
        {
            get
            {
                return selectedCharacter;
            }
            set
            {
                this.SetProperty(ref selectedCharacter, value, 5);
                NotifyPropertyChanged("SelectedCharacter");
            }
        }

        public string SelectedPet
        {
            get
            {
                return selectedPet;
            }
            set
            {
                this.SetProperty(ref selectedPet, value, 6);
                NotifyPropertyChanged("SelectedPet");
            }
        }

        public int Experience
        {
            get
            {
                return experience;
            }
            set
            {
                this.SetProperty(ref experience, value, 7);
                NotifyPropertyChanged("Experience");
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
                this.SetProperty(ref level, value, 8);
                NotifyPropertyChanged("Level");
            }
        }

        public int ActivityValue
        {
            get
            {
                return activityValue;
            }
            set
            {
                this.SetProperty(ref activityValue, value, 9);
                NotifyPropertyChanged("ActivityValue");
            }
        }

        public DateTime LastSignTime
        {
            get
            {
                return lastSignTime;
            }
            set
            {
                this.SetProperty(ref lastSignTime, value, 10);
                NotifyPropertyChanged("LastSignTime");
            }
        }

        public int SignDays
        {
            get
            {
                return signDays;
            }
            set
            {
                this.SetProperty(ref signDays, value, 11);
                NotifyPropertyChanged("SignDays");
            }
        }

        public DailyRewardType SignStage
        {
            get
            {
                return signStage;
            }
            set
            {
                this.SetProperty(ref signStage, value, 12);
                NotifyPropertyChanged("SignStage");
            }
        }

        public int VipLevel
        {
            get
            {
                return vipLevel;
            }
            set
            {
                this.SetProperty(ref vipLevel, value, 13);
                NotifyPropertyChanged("VipLevel");
            }
        }

        public int LevelTicketCount
        {
            get
            {
                return levelTicketCount;
            }
            set
            {
                this.SetProperty(ref levelTicketCount, value, 14);
                NotifyPropertyChanged("LevelTicketCount");
            }
        }

        public int LevelChallengeResetMax
        {
            get
            {
                return levelChallengeResetMax;
            }
            set
            {
                this.SetProperty(ref levelChallengeResetMax, value, 15);
                NotifyPropertyChanged("LevelChallengeResetMax");
            }
        }

        public int DailyLevelChallengeResetCount
        {
            get
            {
                return dailyLevelChallengeResetCount;
            }
            set
            {
                this.SetProperty(ref dailyLevelChallengeResetCount, value, 16);
                NotifyPropertyChanged("DailyLevelChallengeResetCount");
            }
        }

        /// <summary>
        /// Index 17 pairs with bit 0x20000. The whole value is sent as one Int32 cast, so combined
        /// enum values survive the round trip.
        /// </summary>
        public FeatureUnlockFlag FeatureUnlock
        {
            get
            {
                return featureUnlock;
            }
            set
            {
                this.SetProperty(ref featureUnlock, value, 17);
                NotifyPropertyChanged("FeatureUnlock");
            }
        }

        public long EndlessScore
        {
            get
            {
                return endlessScore;
            }
            set
            {
                this.SetProperty(ref endlessScore, value, 18);
                NotifyPropertyChanged("EndlessScore");
            }
        }

        public LadderTournamentGroup CurrentLadderGroup
        {
            get
            {
                return currentLadderGroup;
            }
            set
            {
                this.SetProperty(ref currentLadderGroup, value, 19);
                NotifyPropertyChanged("CurrentLadderGroup");
            }
        }

        public long LadderScore
        {
            get
            {
                return ladderScore;
            }
            set
            {
                this.SetProperty(ref ladderScore, value, 20);
                NotifyPropertyChanged("LadderScore");
            }
        }

        /// <summary>
        /// Index 21 is the highest in use and pairs with bit 0x200000. A new tracked field would
        /// take index 22 and bit 0x400000 in both Serialize and Deserialize.
        /// </summary>
        public int GeneralUpgradeLevel
        {
            get
            {
                return generalUpgradeLevel;
            }
            set
            {
                this.SetProperty(ref generalUpgradeLevel, value, 21);
                NotifyPropertyChanged("GeneralUpgradeLevel");
            }
        }

        public PaymentStateMessage PaymentState
        {
            get
            {
                return paymentState;
            }
            // Unlike the tracked properties, this setter only assigns. No index is passed and
            // PropertyChanged is not raised, so bound listeners are not told when the instance is
            // replaced.
            set
            {
                this.paymentState = value;
            }
        }

        public PlayerHeartMessage PlayerHeart
        {
            get
            {
                return playerHeart;
            }
            // Same plain assignment as PaymentState; replacing the heart message raises no event.
            set
            {
                playerHeart = value;
            }
        }

        public void Serialize(NetBuffer buffer)
        {
            // The header is the full mask, not a byte as in the item classes, because the bits
            // reach 0x200000. Example: changing Gold and Level gives 0x08 | 0x100 = 0x108, so Gold
            // (Int64) and then Level (Int32) follow.
            buffer.Write(dirtyFlags);

            if ((dirtyFlags & 0x00000001) != 0)
            {
                buffer.Write(UserID);
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                buffer.Write(Username);
            }

            if ((dirtyFlags & 0x00000004) != 0)
            {
                buffer.Write(UserIcon);
            }

            if ((dirtyFlags & 0x00000008) != 0)
            {
                buffer.Write(Gold);
            }

            if ((dirtyFlags & 0x00000010) != 0)
            {
                buffer.Write(Diamond);
            }

            if ((dirtyFlags & 0x00000020) != 0)
            {
                buffer.Write(SelectedCharacter);
            }

            if ((dirtyFlags & 0x00000040) != 0)
            {
                buffer.Write(SelectedPet);
            }

            if ((dirtyFlags & 0x00000080) != 0)
            {
                buffer.Write(Experience);
            }

            if ((dirtyFlags & 0x00000100) != 0)
            {
                buffer.Write(Level);
            }

            if ((dirtyFlags & 0x00000200) != 0)
            {
                buffer.Write(ActivityValue);
            }

            if ((dirtyFlags & 0x00000400) != 0)
            {
                // LastSignTime is written through a DateTime overload and must be read with
                // ReadDateTime at the same position.
                buffer.Write(LastSignTime);
            }

            if ((dirtyFlags & 0x00000800) != 0)
            {
                buffer.Write(SignDays);
            }

            if ((dirtyFlags & 0x00001000) != 0)
            {
                // Enums are cast to int for the wire; Deserialize casts the Int32 back to
                // DailyRewardType.
                buffer.Write((int)SignStage);
            }

            if ((dirtyFlags & 0x00002000) != 0)
            {
                buffer.Write(VipLevel);
            }

            if ((dirtyFlags & 0x00004000) != 0)
            {
                buffer.Write(LevelTicketCount);
            }

            if ((dirtyFlags & 0x00008000) != 0)
            {
                buffer.Write(LevelChallengeResetMax);
            }

            if ((dirtyFlags & 0x00010000) != 0)
            {
                buffer.Write(DailyLevelChallengeResetCount);
            }

            if ((dirtyFlags & 0x00020000) != 0)
            {
                buffer.Write((int)FeatureUnlock);
            }

            if ((dirtyFlags & 0x00040000) != 0)
            {
                buffer.Write(EndlessScore);
            }

            if ((dirtyFlags & 0x00080000) != 0)
            {
                buffer.Write((int)CurrentLadderGroup);
            }

            if ((dirtyFlags & 0x00100000) != 0)
            {
                buffer.Write(LadderScore);
            }

            if ((dirtyFlags & 0x00200000) != 0)
            {
                buffer.Write(GeneralUpgradeLevel);
            }

            // The mask is cleared before the embedded messages are written. Because those writes
            // are unconditional, they follow the field block in every message, even one whose mask
            // is zero.
            dirtyFlags = 0;

            // Order matters: PaymentState comes first, then PlayerHeart, which is the same order
            // Deserialize reads them in.
            buffer.WriteMessage(PaymentState);
            buffer.WriteMessage(PlayerHeart);
        }

        public void Deserialize(NetBuffer buffer)
        {
            // The mask is read as an Int32 to match the writer's full-width mask. This local hides
            // the inherited field, so the received bits only decide which of the following reads
            // happen.
            var dirtyFlags = buffer.ReadInt32();

            if ((dirtyFlags & 0x00000001) != 0)
            {
                UserID = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000002) != 0)
            {
                Username = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000004) != 0)
            {
                UserIcon = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000008) != 0)
            {
                // The long is assigned through the Gold setter, which raises
                // PropertyChanged("Gold").
                Gold = buffer.ReadInt64();
            }

            if ((dirtyFlags & 0x00000010) != 0)
            {
                Diamond = buffer.ReadInt64();
            }

            if ((dirtyFlags & 0x00000020) != 0)
            {
                SelectedCharacter = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000040) != 0)
            {
                SelectedPet = buffer.ReadString();
            }

            if ((dirtyFlags & 0x00000080) != 0)
            {
                Experience = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000100) != 0)
            {
                Level = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000200) != 0)
            {
                ActivityValue = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00000400) != 0)
            {
                LastSignTime = buffer.ReadDateTime();
            }

            if ((dirtyFlags & 0x00000800) != 0)
            {
                SignDays = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00001000) != 0)
            {
                SignStage = (DailyRewardType)buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00002000) != 0)
            {
                VipLevel = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00004000) != 0)
            {
                LevelTicketCount = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00008000) != 0)
            {
                LevelChallengeResetMax = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00010000) != 0)
            {
                DailyLevelChallengeResetCount = buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00020000) != 0)
            {
                // FeatureUnlock arrives under bit 0x20000 and is cast straight from the Int32.
                FeatureUnlock = (FeatureUnlockFlag)buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00040000) != 0)
            {
                EndlessScore = buffer.ReadInt64();
            }

            if ((dirtyFlags & 0x00080000) != 0)
            {
                CurrentLadderGroup = (LadderTournamentGroup)buffer.ReadInt32();
            }

            if ((dirtyFlags & 0x00100000) != 0)
            {
                LadderScore = buffer.ReadInt64();
            }

            if ((dirtyFlags & 0x00200000) != 0)
            {
                GeneralUpgradeLevel = buffer.ReadInt32();
            }

            // These reads follow the field block, so any mismatch in the field order or types
            // above also misaligns both embedded messages.
            buffer.ReadMessage(PaymentState);
            buffer.ReadMessage(PlayerHeart);
        }
        

        public event Action<object, string> PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from causing a null
            // invocation between the check and the call.
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, propertyName);
            }
        }
    }
}
