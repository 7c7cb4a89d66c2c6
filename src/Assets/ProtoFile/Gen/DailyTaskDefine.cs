/*
 * Describes one daily-task record as a protobuf-net message of eleven tagged fields. It carries an
 * unsigned key, a MissionID, type and description text, TargetValue and ActivityScore integers,
 * and a reward split into item type, item ID and count, plus a GotoWayItemID string. Properties
 * are bare wrappers around private fields, and tags 1 to 11 fix where each field sits on the wire.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="DailyTaskDefine")]
    public class DailyTaskDefine : global::ProtoBuf.IExtensible
    {
		
		public DailyTaskDefine() {}
		
        /// <summary>
        /// The key is an unsigned varint; an ID of 0 equals the default and is not written, so it
        /// also reads back as 0.
        /// </summary>
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private int _MissionID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="MissionID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MissionID
        {
            get { return _MissionID; }
            set { _MissionID = value; }
        }
        private string _MissionType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="MissionType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string MissionType
        {
            get { return _MissionType; }
            set { _MissionType = value; }
        }
        private string _Type = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        /// <summary>
        /// TargetValue and ActivityScore default to 0 and are skipped when 0; negative values are
        /// valid ints but each takes ten varint bytes.
        /// </summary>
        private int _TargetValue;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="TargetValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int TargetValue
        {
            get { return _TargetValue; }
            set { _TargetValue = value; }
        }
        private int _ActivityScore;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ActivityScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ActivityScore
        {
            get { return _ActivityScore; }
            set { _ActivityScore = value; }
        }
        /// <summary>
        /// The reward is split across three fields: two strings on tags 8 and 9 and an int count on
        /// tag 10. Unlike in DailyRewardsDefine, the count is therefore numeric in the data.
        /// </summary>
        private string _Rewards_ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Rewards_ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Rewards_ItemType
        {
            get { return _Rewards_ItemType; }
            set { _Rewards_ItemType = value; }
        }
        private string _Rewards_ItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="Rewards_ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Rewards_ItemID
        {
            get { return _Rewards_ItemID; }
            set { _Rewards_ItemID = value; }
        }
        private int _Rewards_Count;
        /// <summary>
        /// Tag 10 with the varint wire type gives key byte 0x50, so a count of 5 is written as 0x50
        /// 0x05.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="Rewards_Count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Rewards_Count
        {
            get { return _Rewards_Count; }
            set { _Rewards_Count = value; }
        }
        private string _GotoWayItemID = string.Empty;
        /// <summary>
        /// Tag 11 holds a string, so its key byte is 0x5A (11 shifted left by three, plus wire type
        /// 2). Tags up to 15 keep a one-byte key, which matters if more fields are added.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="GotoWayItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string GotoWayItemID
        {
            get { return _GotoWayItemID; }
            set { _GotoWayItemID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
