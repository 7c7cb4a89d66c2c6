/*
 * Describes one grade group record as a protobuf-net message of eight optional string fields at
 * tags 1 to 8, filled through the setters after the parameterless constructor runs. Every field
 * starts as the empty string and carries DefaultValue(""), so empty values are left out when
 * written and come back as empty when read. Values that read like numbers, such as RowStart,
 * RowEnd and the reward fields, stay text, because this class does no parsing.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GradeGroupDefine")]
    public class GradeGroupDefine : global::ProtoBuf.IExtensible
    {
		
		public GradeGroupDefine() {}
		
        private string _Group = string.Empty;
        /// <summary>
        /// Each string is written with wire type 2; tag 1 gives the key 1*8+2 = 10, followed by the
        /// UTF-8 length and bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="Group", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Group
        {
            get { return _Group; }
            set { _Group = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private string _MissionID = string.Empty;
        /// <summary>
        /// MissionID is only a string; nothing here checks that it matches the ID of any other
        /// record.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="MissionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string MissionID
        {
            get { return _MissionID; }
            set { _MissionID = value; }
        }
        private string _RowStart = string.Empty;
        /// <summary>
        /// RowStart and RowEnd are text, so an ordinal text comparison puts "10" before "9";
        /// convert them before treating them as a range.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="RowStart", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RowStart
        {
            get { return _RowStart; }
            set { _RowStart = value; }
        }
        private string _RowEnd = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="RowEnd", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RowEnd
        {
            get { return _RowEnd; }
            set { _RowEnd = value; }
        }
        private string _RewardValue = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="RewardValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardValue
        {
            get { return _RewardValue; }
            set { _RewardValue = value; }
        }
        private string _RewardDefault = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="RewardDefault", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardDefault
        {
            get { return _RewardDefault; }
            set { _RewardDefault = value; }
        }
        /// <summary>
        /// Keeps fields with undeclared tags from the data, so a read-then-write pass does not drop
        /// them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
