/*
 * Describes one group mission record as a protobuf-net message with nine optional fields at tags 1
 * to 9: eight strings and one int, TargetValue. Fields missing from the data keep their starting
 * empty string or zero. Those same defaults are skipped on write, so an unset field and one set to
 * its default look the same after a round trip. Undeclared tags in the data are kept in the
 * extension store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GroupMissionDefine")]
    public class GroupMissionDefine : global::ProtoBuf.IExtensible
    {
		
		public GroupMissionDefine() {}
		
        private string _ID = string.Empty;
        /// <summary>
        /// ID is written with the key 1*8+2 = 10, the wire type for length-prefixed text, followed
        /// by its UTF-8 length and bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Type = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private int _TargetValue;
        /// <summary>
        /// TargetValue is written as a varint: 300 becomes the key 24 and then the bytes 0xAC 0x02,
        /// while a negative target costs ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="TargetValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int TargetValue
        {
            get { return _TargetValue; }
            set { _TargetValue = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private string _TypeIconName = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="TypeIconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string TypeIconName
        {
            get { return _TypeIconName; }
            set { _TypeIconName = value; }
        }
        private string _TypeFormatDescription = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="TypeFormatDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string TypeFormatDescription
        {
            get { return _TypeFormatDescription; }
            set { _TypeFormatDescription = value; }
        }
        private string _RewardID = string.Empty;
        /// <summary>
        /// RewardID, RewardType and RewardCount are separate strings; nothing here checks that they
        /// agree, and RewardCount is whatever text the data holds, not a number.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="RewardID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardID
        {
            get { return _RewardID; }
            set { _RewardID = value; }
        }
        private string _RewardType = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="RewardType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardType
        {
            get { return _RewardType; }
            set { _RewardType = value; }
        }
        private string _RewardCount = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="RewardCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardCount
        {
            get { return _RewardCount; }
            set { _RewardCount = value; }
        }
        /// <summary>
        /// Collects undeclared tags during reading so that writing the object back keeps them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
