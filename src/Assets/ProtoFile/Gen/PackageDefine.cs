/*
 * Describes one package record as a protobuf-net message with fifteen optional fields at tags 1 to
 * 15: eleven strings, one float and three ints. Fields are filled through their setters after the
 * parameterless constructor runs. Absent fields keep the empty string or zero, and those defaults
 * are skipped on write. Fields that read like lists or counts, such as DataCount and
 * GiveFlagIndexs, are plain strings that this class stores as they are, without splitting or
 * matching their parts.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PackageDefine")]
    public class PackageDefine : global::ProtoBuf.IExtensible
    {
		
		public PackageDefine() {}
		
        private string _ID = string.Empty;
        /// <summary>
        /// ID at tag 1 is written as the key 10, then its UTF-8 length and bytes, and an empty ID
        /// is omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        private string _ItemCategory = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ItemCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemCategory
        {
            get { return _ItemCategory; }
            set { _ItemCategory = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private string _Des = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Des", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Des
        {
            get { return _Des; }
            set { _Des = value; }
        }
        private string _AbilityType = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="AbilityType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AbilityType
        {
            get { return _AbilityType; }
            set { _AbilityType = value; }
        }
        private float _Addtion;
        /// <summary>
        /// Addtion is a FixedSize float: the key is 8*8+5 = 69, followed by four bytes in
        /// little-endian IEEE 754 form. Zero is the default and is omitted, so a zero value is
        /// never written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Addtion", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float Addtion
        {
            get { return _Addtion; }
            set { _Addtion = value; }
        }
        private int _DataStartIndex;
        /// <summary>
        /// DataStartIndex is an int with no bound here; a negative value is kept and is written as
        /// a ten-byte varint.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="DataStartIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DataStartIndex
        {
            get { return _DataStartIndex; }
            set { _DataStartIndex = value; }
        }
        private string _DataType = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="DataType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
        private string _DataID = string.Empty;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="DataID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string DataID
        {
            get { return _DataID; }
            set { _DataID = value; }
        }
        private string _DataCount = string.Empty;
        /// <summary>
        /// DataCount is text, not a number, so it carries no count by itself until something
        /// converts it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="DataCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string DataCount
        {
            get { return _DataCount; }
            set { _DataCount = value; }
        }
        private string _GiveFlagIndexs = string.Empty;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="GiveFlagIndexs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string GiveFlagIndexs
        {
            get { return _GiveFlagIndexs; }
            set { _GiveFlagIndexs = value; }
        }
        private int _EnableVIPConfig;
        /// <summary>
        /// EnableVIPConfig and IsRepeatBuy are ints, not bools, so any value in the data is kept.
        /// Tags 14 and 15 still fit a one-byte key; for example, 15*8+0 = 120.
        /// </summary>
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="EnableVIPConfig", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int EnableVIPConfig
        {
            get { return _EnableVIPConfig; }
            set { _EnableVIPConfig = value; }
        }
        private int _IsRepeatBuy;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="IsRepeatBuy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IsRepeatBuy
        {
            get { return _IsRepeatBuy; }
            set { _IsRepeatBuy = value; }
        }
        /// <summary>
        /// Holds undeclared tags read from the data so that writing the object back emits them
        /// again; it stays null until first requested with createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
