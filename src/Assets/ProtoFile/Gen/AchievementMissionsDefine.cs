/*
 * Declares one achievement-mission record as a protobuf-net message so rows can be read from and
 * written to the protocol buffer wire format. Each property is a plain get/set over a private
 * field. On the wire, a property is identified by its tag number, not its name. Every field is
 * optional with a declared default. A value equal to its default is left out on write and comes
 * back as that default on read. AchievementMissionsFile holds a list of these records.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    /// <summary>
    /// The contract name is used only when protobuf-net describes the schema, because the wire
    /// bytes carry tag numbers. Renaming the class keeps existing data readable, but changing a tag
    /// number does not.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="AchievementMissionsDefine")]
    public class AchievementMissionsDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net uses this parameterless constructor by default to create each instance
		/// before it fills the fields from the stream.
		/// </summary>
		public AchievementMissionsDefine() {}
		
		private uint _ID;
        /// <summary>
        /// TwosComplement writes the value as a plain varint. For example, ID 300 becomes key byte
        /// 0x08 (tag 1, wire type 0) followed by 0xAC 0x02. An ID of 0 equals the default and is
        /// not written, so a zero ID reads back the same as a missing one.
        /// </summary>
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
        /// <summary>
        /// Starting at string.Empty means a record read from data that lacks this field still
        /// returns an empty string. An empty value matches the "" default and is skipped on write.
        /// </summary>
        private string _AchievmentName = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="AchievmentName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AchievmentName
        {
            get { return _AchievmentName; }
            set { _AchievmentName = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private int _MaxLevel;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxLevel
        {
            get { return _MaxLevel; }
            set { _MaxLevel = value; }
        }
        private string _Type = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private int _InitialValue;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="InitialValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int InitialValue
        {
            get { return _InitialValue; }
            set { _InitialValue = value; }
        }
        private int _TargetValues_defaultValue;
        /// <summary>
        /// Tags 8 to 10 are separate fields. This class does not check the three TargetValues_
        /// members against each other, and it stores valueList as a single string without splitting
        /// it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="TargetValues_defaultValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int TargetValues_defaultValue
        {
            get { return _TargetValues_defaultValue; }
            set { _TargetValues_defaultValue = value; }
        }
        private int _TargetValues_rowStart;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="TargetValues_rowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int TargetValues_rowStart
        {
            get { return _TargetValues_rowStart; }
            set { _TargetValues_rowStart = value; }
        }
        private string _TargetValues_valueList = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="TargetValues_valueList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string TargetValues_valueList
        {
            get { return _TargetValues_valueList; }
            set { _TargetValues_valueList = value; }
        }
        private string _RewardIDList = string.Empty;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="RewardIDList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardIDList
        {
            get { return _RewardIDList; }
            set { _RewardIDList = value; }
        }
        private string _GotoWayItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="GotoWayItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string GotoWayItemID
        {
            get { return _GotoWayItemID; }
            set { _GotoWayItemID = value; }
        }
        /// <summary>
        /// Holds fields whose tags this class does not declare, so re-serializing writes them back
        /// and they are kept. protobuf-net creates it only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
