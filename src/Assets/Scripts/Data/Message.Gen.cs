/*
 * Defines the client's message types: change-tracked records that can send only their changed
 * fields over Lidgren NetBuffers, plus plain field-only reply and request classes. In each tracked
 * class, every property setter passes a fixed index to the inherited SetProperty, and that index n
 * matches the bit 1 << n tested in Serialize and Deserialize. Serialize writes the inherited
 * dirtyFlags as one byte, then only the flagged fields in index order, and then clears the flags.
 * Deserialize reads that byte and assigns the listed fields through the setters, which also raises
 * PropertyChanged in the classes that declare it. The plain classes at the end hold public fields,
 * and some of their collections start out allocated while others start out null.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Lidgren.Network;

namespace Gravity.IxvoVia {

  /// <summary>
  /// 游戏好友
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class Friend : MarkableObject, INotifyPropertyChanged, IMessage, INetworkObject {

    #region Private Fields
    /// <summary>
    /// Backing fields for the Friend properties. Each one is written only through its property, so
    /// the SetProperty index and the change notification always go with the write.
    /// </summary>
    private Int32 instanceID;
    private String userID;
    private String userName;
    private String icon;

    private Int32 playerLevel;

    /// <summary>
    /// Enum value that travels on the wire as an Int32 and is cast back on receipt.
    /// </summary>
    private LadderTournamentGroup ladderGroup;

    private Int64 ladderScore;

    #endregion Private Fields

    // Properties
    public Int32 InstanceID {
      get { return this.instanceID; }
      // Index 0 here matches bit 1 in Serialize. NotifyPropertyChanged runs on every assignment,
      // whatever SetProperty returns, so listeners also hear about sets that do not change the
      // value.
      set { this.SetProperty(ref this.instanceID, value, 0); NotifyPropertyChanged("InstanceID"); }
    }
    public String UserID {
      get { return this.userID; }
      set { this.SetProperty(ref this.userID, value, 1); NotifyPropertyChanged("UserID"); }
    }
    public String UserName {
      get { return this.userName; }
      set { this.SetProperty(ref this.userName, value, 2); NotifyPropertyChanged("UserName"); }
    }
    public String Icon {
      get { return this.icon; }
      set { this.SetProperty(ref this.icon, value, 3); NotifyPropertyChanged("Icon"); }
    }

    /// <summary>
    /// 当前等级
    /// </summary>
    public Int32 PlayerLevel {
      get { return this.playerLevel; }
      // Index 4 matches bit 16. The string passed to NotifyPropertyChanged must match the property
      // name for listeners keyed on names to react.
      set { this.SetProperty(ref this.playerLevel, value, 4); NotifyPropertyChanged("PlayerLevel"); }
    }

    /// <summary>
    /// 天梯赛分组
    /// </summary>
    public LadderTournamentGroup LadderGroup {
      get { return this.ladderGroup; }
      // Index 5 matches bit 32. Renumbering an index without changing the matching mask in
      // Serialize and Deserialize would send or read the wrong field.
      set { this.SetProperty(ref this.ladderGroup, value, 5); NotifyPropertyChanged("LadderGroup"); }
    }

    /// <summary>
    /// 天梯分数
    /// </summary>
    public Int64 LadderScore {
      get { return this.ladderScore; }
      // Index 6 matches bit 64. Because the flags go out as one byte, this scheme can address at
      // most eight fields (indices 0 to 7) per class.
      set { this.SetProperty(ref this.ladderScore, value, 6); NotifyPropertyChanged("LadderScore"); }
    }



    #region INotifyPropertyChanged



    /// <summary>
    /// Listeners receive the sender and the property name, as a plain Action rather than an
    /// EventHandler with event args.
    /// </summary>
    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// Sends a partial update. For example, with bits 4 and 64 set, dirtyFlags is 68, so the buffer
    /// gets byte 68, then the UserName string, then the LadderScore Int64, and nothing else.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      // The cast keeps only the low eight bits, which is enough because no index here goes past 6.
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.InstanceID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.UserID);
      }

      if ((this.dirtyFlags & 4) != 0) {
        buffer.Write(this.UserName);
      }

      if ((this.dirtyFlags & 8) != 0) {
        buffer.Write(this.Icon);
      }

      if ((this.dirtyFlags & 16) != 0) {
        buffer.Write(this.PlayerLevel);
      }

      if ((this.dirtyFlags & 32) != 0) {
        // The enum goes out as a 32-bit int so that Deserialize can read it with ReadInt32 and
        // cast it back.
        buffer.Write((int)this.LadderGroup);
      }

      if ((this.dirtyFlags & 64) != 0) {
        buffer.Write(this.LadderScore);
      }

      // Clearing the flags after writing means the next call sends only fields flagged afterwards.
      // If nothing is flagged, that call writes a single zero byte.
      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Must read in exactly the order and with exactly the types Serialize writes, or every later
    /// read in the buffer goes out of step. Fields whose bits are clear keep their current values,
    /// so the object receives a partial update.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      // For example, flags 68 means bits 4 and 64 are set, so only UserName and then LadderScore
      // are read.
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        // Assigning through the property rather than the field runs SetProperty and raises
        // PropertyChanged for each received field.
        this.InstanceID = buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.UserID = buffer.ReadString();
      }

      if ((flags & 4) != 0) {
        this.UserName = buffer.ReadString();
      }

      if ((flags & 8) != 0) {
        this.Icon = buffer.ReadString();
      }

      if ((flags & 16) != 0) {
        this.PlayerLevel = buffer.ReadInt32();
      }

      if ((flags & 32) != 0) {
        // C# enum casts do not check the value, so an int with no matching LadderTournamentGroup
        // member is stored as is.
        this.LadderGroup = (LadderTournamentGroup)buffer.ReadInt32();
      }

      if ((flags & 64) != 0) {
        this.LadderScore = buffer.ReadInt64();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    /// <summary>
    /// Copies the event to a local before the null check, so a handler removed between the check
    /// and the call cannot cause a null reference.
    /// </summary>
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of Friend

  /// <summary>
  /// 好友通知
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class FriendNotification : MarkableObject, INotifyPropertyChanged, IMessage, INetworkObject {

    #region Private Fields
    private Int32 instanceID;
    private String userID;
    private String userName;

    /// <summary>
    /// A DateTime value that Serialize writes with the buffer's DateTime overload and Deserialize
    /// reads back with ReadDateTime.
    /// </summary>
    private DateTime time;

    private FriendNotificationState state;
    #endregion Private Fields

    // Properties
    public Int32 InstanceID {
      get { return this.instanceID; }
      // Indices 0 to 4 in this class match bits 1, 2, 4, 8 and 16 in Serialize below.
      set { this.SetProperty(ref this.instanceID, value, 0); NotifyPropertyChanged("InstanceID"); }
    }
    public String UserID {
      get { return this.userID; }
      set { this.SetProperty(ref this.userID, value, 1); NotifyPropertyChanged("UserID"); }
    }
    public String UserName {
      get { return this.userName; }
      set { this.SetProperty(ref this.userName, value, 2); NotifyPropertyChanged("UserName"); }
    }

    /// <summary>
    /// 通知时间
    /// </summary>
    public DateTime Time {
      get { return this.time; }
      set { this.SetProperty(ref this.time, value, 3); NotifyPropertyChanged("Time"); }
    }

    public FriendNotificationState State {
      get { return this.state; }
      set { this.SetProperty(ref this.state, value, 4); NotifyPropertyChanged("State"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// Same wire layout as Friend: one flag byte, then the flagged fields among InstanceID, UserID,
    /// UserName, Time and State, in that order.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.InstanceID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.UserID);
      }

      if ((this.dirtyFlags & 4) != 0) {
        buffer.Write(this.UserName);
      }

      if ((this.dirtyFlags & 8) != 0) {
        // Written with the DateTime overload. The read at the matching position must use
        // ReadDateTime so the two encodings agree.
        buffer.Write(this.Time);
      }

      if ((this.dirtyFlags & 16) != 0) {
        buffer.Write((int)this.State);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Mirrors Serialize field by field. For example, flags 24 reads Time and then State only.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.InstanceID = buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.UserID = buffer.ReadString();
      }

      if ((flags & 4) != 0) {
        this.UserName = buffer.ReadString();
      }

      if ((flags & 8) != 0) {
        this.Time = buffer.ReadDateTime();
      }

      if ((flags & 16) != 0) {
        // Reads the State as an Int32 and casts it back to FriendNotificationState, matching the
        // int write in Serialize.
        this.State = (FriendNotificationState)buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of FriendNotification

  /// <summary>
  /// 隐私的关卡成绩
  /// </summary>
  [MessageCodeGeneration(databinding: false, networkSerialization: true)]
  public class LevelScore : MarkableObject, IMessage {

    #region Private Fields
    /// <summary>
    /// LevelScore declares no PropertyChanged event, so its setters only call SetProperty and raise
    /// no notification.
    /// </summary>
    private Int32 levelID;
    private Int32 bestScore;
    #endregion Private Fields

    // Properties
    public Int32 LevelID {
      get { return this.levelID; }
      // Index 0 matches bit 1 and index 1 matches bit 2 in the methods below.
      set { this.SetProperty(ref this.levelID, value, 0); }
    }
    public Int32 BestScore {
      get { return this.bestScore; }
      set { this.SetProperty(ref this.bestScore, value, 1); }
    }




    #region INetworkObject
    /// <summary>
    /// With both bits set, dirtyFlags is 3 and the buffer holds byte 3, LevelID, then BestScore.
    /// With only bit 2 set, it holds byte 2 and BestScore.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.LevelID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.BestScore);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Fields whose bits are clear keep their existing values.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.LevelID = buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.BestScore = buffer.ReadInt32();
      }
    }

    #endregion
  } // End of LevelScore

  /// <summary>
  /// 支付状态消息
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class PaymentStateMessage : MarkableObject, INotifyPropertyChanged, IMessage {

    #region Private Fields
    /// <summary>
    /// A flags-style enum that travels as a single Int32, so any combination of its members
    /// survives the round trip.
    /// </summary>
    private PackageCategoryFlag packageFlag;

    private Int32 dailyRewardFactor;

    /// <summary>
    /// Both discount fields are 32-bit floats, written with the Single overload and read with
    /// ReadSingle.
    /// </summary>
    private Single coinSaleDiscount;

    private Single heartSaleDiscount;

    private Boolean removeAds;
    #endregion Private Fields

    // Properties
    public PackageCategoryFlag PackageFlag {
      get { return this.packageFlag; }
      // Indices 0 to 4 in this class match bits 1 to 16 in Serialize.
      set { this.SetProperty(ref this.packageFlag, value, 0); NotifyPropertyChanged("PackageFlag"); }
    }

    /// <summary>
    /// 每日任务奖励倍数
    /// </summary>
    public Int32 DailyRewardFactor {
      get { return this.dailyRewardFactor; }
      set { this.SetProperty(ref this.dailyRewardFactor, value, 1); NotifyPropertyChanged("DailyRewardFactor"); }
    }

    /// <summary>
    /// 金币商店折扣
    /// </summary>
    public Single CoinSaleDiscount {
      get { return this.coinSaleDiscount; }
      set { this.SetProperty(ref this.coinSaleDiscount, value, 2); NotifyPropertyChanged("CoinSaleDiscount"); }
    }

    /// <summary>
    /// 心商店折扣
    /// </summary>
    public Single HeartSaleDiscount {
      get { return this.heartSaleDiscount; }
      set { this.SetProperty(ref this.heartSaleDiscount, value, 3); NotifyPropertyChanged("HeartSaleDiscount"); }
    }

    /// <summary>
    /// 去广告状态
    /// </summary>
    public Boolean RemoveAds {
      get { return this.removeAds; }
      set { this.SetProperty(ref this.removeAds, value, 4); NotifyPropertyChanged("RemoveAds"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// Writes the flag byte, then the flagged fields among PackageFlag, DailyRewardFactor,
    /// CoinSaleDiscount, HeartSaleDiscount and RemoveAds, in that order.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write((int)this.PackageFlag);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.DailyRewardFactor);
      }

      if ((this.dirtyFlags & 4) != 0) {
        buffer.Write(this.CoinSaleDiscount);
      }

      if ((this.dirtyFlags & 8) != 0) {
        buffer.Write(this.HeartSaleDiscount);
      }

      if ((this.dirtyFlags & 16) != 0) {
        // Written with the Boolean overload and read back with ReadBoolean at the same position.
        buffer.Write(this.RemoveAds);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Any change to the field order or types in Serialize has to be repeated here.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.PackageFlag = (PackageCategoryFlag)buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.DailyRewardFactor = buffer.ReadInt32();
      }

      if ((flags & 4) != 0) {
        this.CoinSaleDiscount = buffer.ReadSingle();
      }

      if ((flags & 8) != 0) {
        this.HeartSaleDiscount = buffer.ReadSingle();
      }

      if ((flags & 16) != 0) {
        this.RemoveAds = buffer.ReadBoolean();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of PaymentStateMessage

  /// <summary>
  /// 弹出项条件状态消息
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class PopupConditionState : MarkableObject, INotifyPropertyChanged, IMessage {

    #region Private Fields
    /// <summary>
    /// An enum stored as an Int32 on the wire.
    /// </summary>
    private PopupCondition condition;

    private Int32 count;
    #endregion Private Fields

    // Properties
    public PopupCondition Condition {
      get { return this.condition; }
      set { this.SetProperty(ref this.condition, value, 0); NotifyPropertyChanged("Condition"); }
    }

    /// <summary>
    /// 触发条件后，当前累积的数量
    /// </summary>
    public Int32 Count {
      get { return this.count; }
      set { this.SetProperty(ref this.count, value, 1); NotifyPropertyChanged("Count"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// With both bits set, dirtyFlags is 3: the buffer holds byte 3, the condition as an int, then
    /// Count.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write((int)this.Condition);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.Count);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Reads the condition with ReadInt32 and casts it back to PopupCondition, then reads Count if
    /// bit 2 is set.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.Condition = (PopupCondition)buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.Count = buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of PopupConditionState

  /// <summary>
  /// 扭蛋机时光机槽状态消息
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class GachaboxSlotState : MarkableObject, INotifyPropertyChanged, IMessage {

    #region Private Fields
    private Int32 itemID;

    /// <summary>
    /// The slot and type enums both travel as Int32 values.
    /// </summary>
    private TimeGachaboxSlot slot;

    private TimeGachaboxType gachaboxType;

    private DateTime startTime;

    private Boolean isOccupy;

    private GachaboxOpenState state;
    #endregion Private Fields

    // Properties
    public Int32 ItemID {
      get { return this.itemID; }
      // Indices 0 to 5 in this class match bits 1, 2, 4, 8, 16 and 32 in Serialize.
      set { this.SetProperty(ref this.itemID, value, 0); NotifyPropertyChanged("ItemID"); }
    }
    public TimeGachaboxSlot Slot {
      get { return this.slot; }
      set { this.SetProperty(ref this.slot, value, 1); NotifyPropertyChanged("Slot"); }
    }
    public TimeGachaboxType GachaboxType {
      get { return this.gachaboxType; }
      set { this.SetProperty(ref this.gachaboxType, value, 2); NotifyPropertyChanged("GachaboxType"); }
    }
    public DateTime StartTime {
      get { return this.startTime; }
      set { this.SetProperty(ref this.startTime, value, 3); NotifyPropertyChanged("StartTime"); }
    }
    public Boolean IsOccupy {
      get { return this.isOccupy; }
      set { this.SetProperty(ref this.isOccupy, value, 4); NotifyPropertyChanged("IsOccupy"); }
    }
    public GachaboxOpenState State {
      get { return this.state; }
      set { this.SetProperty(ref this.state, value, 5); NotifyPropertyChanged("State"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// Writes the flag byte, then the flagged fields among ItemID, Slot, GachaboxType, StartTime,
    /// IsOccupy and State, in index order. For example, flags 40 sends StartTime and then State.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.ItemID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write((int)this.Slot);
      }

      if ((this.dirtyFlags & 4) != 0) {
        buffer.Write((int)this.GachaboxType);
      }

      if ((this.dirtyFlags & 8) != 0) {
        // A DateTime written with its own overload, paired with ReadDateTime in Deserialize.
        buffer.Write(this.StartTime);
      }

      if ((this.dirtyFlags & 16) != 0) {
        buffer.Write(this.IsOccupy);
      }

      if ((this.dirtyFlags & 32) != 0) {
        buffer.Write((int)this.State);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Reads the fields in the same order Serialize writes them. Any enum value, defined or not, is
    /// cast without a check.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.ItemID = buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.Slot = (TimeGachaboxSlot)buffer.ReadInt32();
      }

      if ((flags & 4) != 0) {
        this.GachaboxType = (TimeGachaboxType)buffer.ReadInt32();
      }

      if ((flags & 8) != 0) {
        this.StartTime = buffer.ReadDateTime();
      }

      if ((flags & 16) != 0) {
        this.IsOccupy = buffer.ReadBoolean();
      }

      if ((flags & 32) != 0) {
        this.State = (GachaboxOpenState)buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of GachaboxSlotState

  /// <summary>
  /// 关卡任务消息
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class LevelMissionMessage : MarkableObject, IMissionMessage, INotifyPropertyChanged, IMessage {

    #region Private Fields
    /// <summary>
    /// Backing fields for the four mission properties, at indices 0 to 3.
    /// </summary>
    private Int32 missionID;

    private Int32 level;

    private Int32 currentValue;

    private MissionState state;
    #endregion Private Fields

    // Properties
    public Int32 MissionID {
      get { return this.missionID; }
      set { this.SetProperty(ref this.missionID, value, 0); NotifyPropertyChanged("MissionID"); }
    }
    public Int32 Level {
      get { return this.level; }
      set { this.SetProperty(ref this.level, value, 1); NotifyPropertyChanged("Level"); }
    }
    public Int32 CurrentValue {
      get { return this.currentValue; }
      set { this.SetProperty(ref this.currentValue, value, 2); NotifyPropertyChanged("CurrentValue"); }
    }
    public MissionState State {
      get { return this.state; }
      set { this.SetProperty(ref this.state, value, 3); NotifyPropertyChanged("State"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// With bits 4 and 8 set, dirtyFlags is 12: the buffer holds byte 12, CurrentValue, then State
    /// as an int.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.MissionID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.Level);
      }

      if ((this.dirtyFlags & 4) != 0) {
        buffer.Write(this.CurrentValue);
      }

      if ((this.dirtyFlags & 8) != 0) {
        buffer.Write((int)this.State);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Fields whose bits are clear keep their values, so progress updates can arrive without the
    /// mission ID.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.MissionID = buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.Level = buffer.ReadInt32();
      }

      if ((flags & 4) != 0) {
        this.CurrentValue = buffer.ReadInt32();
      }

      if ((flags & 8) != 0) {
        this.State = (MissionState)buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of LevelMissionMessage

  /// <summary>
  /// 弹出物品状态消息
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class PopupItemState : MarkableObject, INotifyPropertyChanged, IMessage {

    #region Private Fields
    /// <summary>
    /// The same PackageCategoryFlag enum used by PaymentStateMessage, sent here as an Int32 too.
    /// </summary>
    private PackageCategoryFlag popupType;

    private Int32 count;
    #endregion Private Fields

    // Properties
    public PackageCategoryFlag PopupType {
      get { return this.popupType; }
      set { this.SetProperty(ref this.popupType, value, 0); NotifyPropertyChanged("PopupType"); }
    }
    public Int32 Count {
      get { return this.count; }
      set { this.SetProperty(ref this.count, value, 1); NotifyPropertyChanged("Count"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// With both bits set, writes byte 3, the popup type as an int, then Count.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write((int)this.PopupType);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.Count);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Reads PopupType with ReadInt32 and casts it back to PackageCategoryFlag, then reads Count,
    /// each only when its bit is set.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.PopupType = (PackageCategoryFlag)buffer.ReadInt32();
      }

      if ((flags & 2) != 0) {
        this.Count = buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of PopupItemState

  /// <summary>
  /// 广告项状态
  /// </summary>
  [MessageCodeGeneration(databinding: true, networkSerialization: true)]
  public class AdvertisementItemState : MarkableObject, INotifyPropertyChanged, IMessage {

    #region Private Fields
    /// <summary>
    /// A string ID, unlike the Int32 item IDs in the other classes, so it goes on the wire through
    /// the string overload.
    /// </summary>
    private String itemID;

    private Int32 viewCount;
    #endregion Private Fields

    // Properties
    public String ItemID {
      get { return this.itemID; }
      set { this.SetProperty(ref this.itemID, value, 0); NotifyPropertyChanged("ItemID"); }
    }
    public Int32 ViewCount {
      get { return this.viewCount; }
      set { this.SetProperty(ref this.viewCount, value, 1); NotifyPropertyChanged("ViewCount"); }
    }



    #region INotifyPropertyChanged



    public event Action<object, string> PropertyChanged;
    #endregion

    #region INetworkObject
    /// <summary>
    /// With both bits set, writes byte 3, the ItemID string, then ViewCount.
    /// </summary>
    public void Serialize(NetBuffer buffer) {
      buffer.Write((byte)this.dirtyFlags);

      if ((this.dirtyFlags & 1) != 0) {
        buffer.Write(this.ItemID);
      }

      if ((this.dirtyFlags & 2) != 0) {
        buffer.Write(this.ViewCount);
      }

      this.dirtyFlags = 0;
    }
    /// <summary>
    /// Reads ItemID with ReadString, matching the string write in Serialize.
    /// </summary>
    public void Deserialize(NetBuffer buffer) {
      var flags = buffer.ReadByte();

      if ((flags & 1) != 0) {
        this.ItemID = buffer.ReadString();
      }

      if ((flags & 2) != 0) {
        this.ViewCount = buffer.ReadInt32();
      }
    }

    #endregion
    #region INotifyPropertyChanged
    protected void NotifyPropertyChanged(string propertyName) {
      var callback = this.PropertyChanged;
      if (callback != null) {
        callback(this, propertyName);
      }
    }

    #endregion INotifyPropertyChanged
  } // End of AdvertisementItemState

  /// <summary>
  /// 公告栏信息，该消息立即发送
  /// </summary>
  public class NoticeboardMessage {
    /// <summary>
    /// A plain record with public fields. It has no change tracking or serialization methods, so
    /// every field is read and written directly.
    /// </summary>
    public Boolean enabled;
    public String title;
    public NoticeboardContentType contentType;
    public String content;
  } // End of NoticeboardMessage
  /// <summary>
  /// 剧情关卡结束信息
  /// </summary>
  public class StoryLevelEndMessage {
    public Boolean isClearLevel;
    /// <summary>
    /// Keyed by KPIType, so each KPI holds at most one value. Setting a key through the indexer
    /// replaces it, while Add with an existing key throws.
    /// </summary>
    public Dictionary<KPIType, Int32> valueDictionary;

    public StoryLevelEndMessage() {
      // The dictionary is created here, so callers can add entries without a null check.
      this.valueDictionary = new Dictionary<KPIType, Int32>();
    }
  } // End of StoryLevelEndMessage
  /// <summary>
  /// 无尽关卡结束信息，该消息立即发送
  /// </summary>
  public class EndlessLevelEndMessage {
    public Int32 treasureboxCount;
    public Dictionary<KPIType, Int32> valueDictionary;

    public EndlessLevelEndMessage() {
      // Created empty for the same reason, so callers can add entries straight away.
      this.valueDictionary = new Dictionary<KPIType, Int32>();
    }
  } // End of EndlessLevelEndMessage
  /// <summary>
  /// 天梯赛结束消息
  /// </summary>
  public class LadderTournamentEndMessage {
    /// <summary>
    /// An opaque string that is carried as is. Nothing here checks or parses it.
    /// </summary>
    public String token;
    public Dictionary<KPIType, Int32> valueDictionary;

    public LadderTournamentEndMessage() {
      // Created empty, so callers can add entries without a null check.
      this.valueDictionary = new Dictionary<KPIType, Int32>();
    }
  } // End of LadderTournamentEndMessage
  /// <summary>
  /// 关卡结束回复消息
  /// </summary>
  public class LevelEndReplyMessage {

    public List<Reward> Rewards;


    public LevelEndReplyMessage() {
      // Starts as an empty list rather than null.
      this.Rewards = new List<Reward>();
    }
  } // End of LevelEndReplyMessage
  /// <summary>
  /// 连击关卡结束信息
  /// </summary>
  public class CrushLevelReplyMessage {
    /// <summary>
    /// Only the outer dictionary is created. Each Int32 key's List&lt;Reward&gt; must be created
    /// before rewards are added under it.
    /// </summary>
    public Dictionary<Int32, List<Reward>> RewardDic;

    public CrushLevelReplyMessage() {
      this.RewardDic = new Dictionary<Int32, List<Reward>>();
    }
  } // End of CrushLevelReplyMessage
  /// <summary>
  /// 请求领取任务奖励后，服务器的回复
  /// </summary>
  public class RewardReplyMessage {

    public List<Reward> Rewards;


    public RewardReplyMessage() {
      // Starts as an empty list rather than null.
      this.Rewards = new List<Reward>();
    }
  } // End of RewardReplyMessage
  /// <summary>
  /// 购买物品服务器回复
  /// </summary>
  public class BuyItemReplyMessage {

    public ItemType itemType;
    public String itemID;
    public Int32 payment;
  } // End of BuyItemReplyMessage
  /// <summary>
  /// 免费扭蛋机倒计时消息
  /// </summary>
  public class FreeGachaboxCountdownMessage {
    public GachaboxType FreeType;
    public Boolean HasCountdown;
    public TimeSpan Countdown;
  } // End of FreeGachaboxCountdownMessage
  /// <summary>
  /// 扭蛋机请求后服务器的回复
  /// </summary>
  public class GachaboxReplyMessage {

    public GachaboxType Type;
    public ItemType ItemType;
    public String ItemID;
    public Int32 Amount;
    public Boolean IsNewItem;
    public Boolean IsFree;
    public ItemType ExchangeItemType;
    public String ExchangeItemID;
    public Int32 ExchangeAmount;

    /// <summary>
    /// Builds a new ItemReferenceData from ItemType and ItemID on each call. The Exchange fields
    /// are not used.
    /// </summary>
    public ItemReferenceData GetItemRef() {
      return new ItemReferenceData(this.ItemType, this.ItemID);
    }
  } // End of GachaboxReplyMessage
  /// <summary>
  /// 顺序扭蛋机请求后服务器的回复
  /// </summary>
  public class SequenceGachaBoxReplyMessage {

    public GachaboxType Type;
    public List<GachaboxReplyMessage> RewardList;


    public SequenceGachaBoxReplyMessage() {
      // Starts empty. Each entry is a full GachaboxReplyMessage, so GetItemRef can be called per
      // entry.
      this.RewardList = new List<GachaboxReplyMessage>();
    }
  } // End of SequenceGachaBoxReplyMessage
  /// <summary>
  /// 每日任务消息
  /// </summary>
  public class DailyMissionMessage {
    /// <summary>
    /// Has no constructor, so this list is null until it is assigned.
    /// </summary>
    public List<Int32> missionList;
  } // End of DailyMissionMessage
  /// <summary>
  /// 排行榜条目
  /// </summary>
  public class LeaderboardEntry {
    public String userID;
    public String userName;
    public String icon;
    public Int64 rank;
    public Int64 score;
  } // End of LeaderboardEntry
  /// <summary>
  /// 好友天梯排行榜消息
  /// </summary>
  public class LeaderboardReplyMessage {
    /// <summary>
    /// Null until assigned, since no constructor creates it.
    /// </summary>
    public List<LeaderboardEntry> entryList;
  } // End of LeaderboardReplyMessage
  /// <summary>
  /// 好友列表
  /// </summary>
  public class FriendListMessage {
    /// <summary>
    /// Holds the change-tracked Friend objects. This list is also null until assigned.
    /// </summary>
    public List<Friend> list;
  } // End of FriendListMessage
  /// <summary>
  /// 好友列表的关卡成绩
  /// </summary>
  public class LevelScoreMessage {
    /// <summary>
    /// Holds LevelScore objects and is null until assigned.
    /// </summary>
    public List<LevelScore> list;
  } // End of LevelScoreMessage
  /// <summary>
  /// 客户端关卡进度
  /// </summary>
  public class ClientUploadMessage {
    public Int32 level;
  } // End of ClientUploadMessage
  /// <summary>
  /// 关键事件消息
  /// </summary>
  public class PopupMessage {
    /// <summary>
    /// Neither this list nor menuConfig is set here, so both start null.
    /// </summary>
    public List<PopupData> list;

    /// <summary>
    /// 菜单配置
    /// </summary>
    public MenuConfig menuConfig;
  } // End of PopupMessage
  /// <summary>
  /// 弹出消息
  /// </summary>
  public class PopupReplyMessage {

    /// <summary>
    /// Enum and flag fields that are copied as they are. This class has no logic that ties them
    /// together.
    /// </summary>
    public PopupCondition Condition;

    public PackageCategoryFlag PackageType;
    public PopupCloseButtonType CloseBtnState;
    public PopupBuyButtonType BuyBtnState;

    public PopupBuyButtonText BuyBtnText;

    public LevelStarNumber StarLevel;
    public Int32 ClearLevelAmount;
    public Boolean PopClearLevelBundle;

    public Boolean EnableNewPlayer;
    public Boolean EnableIndicate;
    public Int32 IndicateWaitTime;
    public Boolean EnableFinger;
  } // End of PopupReplyMessage
  /// <summary>
  /// 体力领取回复消息
  /// </summary>
  public class EntryReplyMessage {

    public ItemType ItemType;
    public String ItemID;
    public Int32 Amount;
  } // End of EntryReplyMessage
  /// <summary>
  /// 请求时光机宝箱奖励时的回复
  /// </summary>
  public class TimeGachaboxReplyMessage {

    public TimeGachaboxType Type;
    public List<Reward> EntryList;


    public TimeGachaboxReplyMessage() {
      // Starts as an empty list rather than null.
      this.EntryList = new List<Reward>();
    }
  } // End of TimeGachaboxReplyMessage
  /// <summary>
  /// 看广告后，服务器的回复
  /// </summary>
  public class ViewAdReplyMessage {

    public AdCategory Category;
    public List<Reward> EntryList;


    public ViewAdReplyMessage() {
      // Starts as an empty list rather than null.
      this.EntryList = new List<Reward>();
    }
  } // End of ViewAdReplyMessage

  /// <summary>
  /// 宠物食物消息子类
  /// </summary>
  public class PetFoodData {
    public String ItemID;
    /// <summary>
    /// An item ID string paired with a count. Nothing here limits the count's range.
    /// </summary>
    public Int32 Amount;
  } // End of PetFoodData
  /// <summary>
  /// 宠物食物消息
  /// </summary>
  public class PetFoodMessage {

    public List<PetFoodData> FoodDataList;


    public PetFoodMessage() {
      // Starts as an empty list rather than null.
      this.FoodDataList = new List<PetFoodData>();
    }
  } // End of PetFoodMessage

  /// <summary>
  /// 系统事件消息
  /// </summary>
  public class SystemEventMessage {
    public SystemEventType type;
    /// <summary>
    /// A single free-form string. Any structure it has is up to the code that reads it for the
    /// given type.
    /// </summary>
    public String args;
  } // End of SystemEventMessage
  /// <summary>
  /// 平台信息
  /// </summary>
  public class PlatformInfo {
    /// <summary>
    /// Plain public fields with no validation. Each string may be null if it is never assigned.
    /// </summary>
    public DevicePlatform devicePlatform;
    public String dataEyeID;
    public String channelID;
    public String clientVersionCode;
  } // End of PlatformInfo
  /// <summary>
  /// 在线客服发送的消息
  /// </summary>
  public class ServiceMailMessage {
    /// <summary>
    /// Two plain strings, content and contact. Either one is null unless it is set.
    /// </summary>
    public String content;
    public String contact;
  } // End of ServiceMailMessage

} // End of Namespace
