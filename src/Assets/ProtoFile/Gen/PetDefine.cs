/*
 * Describes one pet record as a protobuf-net message with nineteen optional fields at tags 1 to
 * 19, combining string IDs and text, one int grade and five uint limits and amounts. The
 * serializer builds the object with the parameterless constructor and sets each field it reads.
 * Missing fields keep zero or the empty string, which are also the values left out when writing.
 * Tags 16 to 19 need two-byte keys, and tags not declared here go to the extension store rather
 * than being lost.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PetDefine")]
    public class PetDefine : global::ProtoBuf.IExtensible
    {
		
		public PetDefine() {}
		
        /// <summary>
        /// ID is a string at tag 1 while ItemID at tag 2 is a uint, so the two identifiers use
        /// different types and a lookup by either must use the matching type.
        /// </summary>
        private string _ID = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private uint _ItemID;
        /// <summary>
        /// A uint with TwosComplement is a plain unsigned varint: 200 becomes the key 16 and then
        /// 0xC8 0x01, and values up to 4294967295 fit in at most five bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private string _ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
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
        private string _ResName = string.Empty;
        /// <summary>
        /// ResName, IconName and FactionIconName are stored as plain strings; this class resolves
        /// none of them to anything.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="ResName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }
        private string _Desc = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        private string _BagDesc = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="BagDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDesc
        {
            get { return _BagDesc; }
            set { _BagDesc = value; }
        }
        private int _Grade;
        /// <summary>
        /// Grade is the only signed int in this record, so unlike the uint fields it accepts
        /// negatives, which cost ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="Grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }
        private string _SkillID = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="SkillID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillID
        {
            get { return _SkillID; }
            set { _SkillID = value; }
        }
        private uint _MaxLevel;
        /// <summary>
        /// MaxLevel and MaxFightingCapacity are uints, so a value read from the data is never
        /// negative; 0 is the default and is omitted when written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MaxLevel
        {
            get { return _MaxLevel; }
            set { _MaxLevel = value; }
        }
        private uint _MaxFightingCapacity;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="MaxFightingCapacity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MaxFightingCapacity
        {
            get { return _MaxFightingCapacity; }
            set { _MaxFightingCapacity = value; }
        }
        private string _FragmentID = string.Empty;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="FragmentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FragmentID
        {
            get { return _FragmentID; }
            set { _FragmentID = value; }
        }
        private string _FragmentType = string.Empty;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="FragmentType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FragmentType
        {
            get { return _FragmentType; }
            set { _FragmentType = value; }
        }
        private uint _FragmentPrice;
        /// <summary>
        /// FragmentPrice is numeric while FragmentID and FragmentType are strings, so the three
        /// travel as separate fields with no check that they agree.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="FragmentPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint FragmentPrice
        {
            get { return _FragmentPrice; }
            set { _FragmentPrice = value; }
        }
        private string _ConvertFragmentID = string.Empty;
        /// <summary>
        /// ConvertFragmentID and ConvertFragmentAmount are a separate string-and-uint pair; nothing
        /// forbids a nonzero amount with an empty ID.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name="ConvertFragmentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ConvertFragmentID
        {
            get { return _ConvertFragmentID; }
            set { _ConvertFragmentID = value; }
        }
        private uint _ConvertFragmentAmount;
        /// <summary>
        /// Tag 17 gives the key 17*8+0 = 136, encoded as 0x88 0x01, one byte more than tags 1 to 15
        /// need.
        /// </summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name="ConvertFragmentAmount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ConvertFragmentAmount
        {
            get { return _ConvertFragmentAmount; }
            set { _ConvertFragmentAmount = value; }
        }
        private string _FactionName = string.Empty;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name="FactionName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FactionName
        {
            get { return _FactionName; }
            set { _FactionName = value; }
        }
        private string _FactionIconName = string.Empty;
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name="FactionIconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FactionIconName
        {
            get { return _FactionIconName; }
            set { _FactionIconName = value; }
        }
        /// <summary>
        /// Receives fields with undeclared tags during reading and writes them back on
        /// serialization, so data from a wider schema passes through intact.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
