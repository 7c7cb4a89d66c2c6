/*
 * Declares one actor record as a protobuf-net message. It carries identity, default weapon and
 * level, descriptive text and resource names, currency and price, and a maximum weapon. Each
 * property wraps a private field and is keyed on the wire by its tag number, 1 through 19. Every
 * field is optional with a default, so zero, false and empty-string values are omitted on write
 * and restored as those defaults on read. ActorFile carries a list of these records.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    /// <summary>
    /// Only tag numbers reach the wire, so properties can be renamed without affecting stored data.
    /// Giving an existing tag a different number or type makes older data decode into the wrong
    /// field.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="ActorDefine")]
    public class ActorDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net uses this parameterless constructor by default to create each instance
		/// during deserialization.
		/// </summary>
		public ActorDefine() {}
		
		private uint _ID;
        /// <summary>
        /// ID is an unsigned varint. For example, ID 5 is written as 0x08 0x05, and ID 0 is not
        /// written at all, so an absent ID reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private uint _DefaultWeapon;
        /// <summary>
        /// DefaultWeapon and DefaultLevel are unsigned, so they cannot hold negative values. Each
        /// takes one varint byte up to 127, and two bytes from 128 upward.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="DefaultWeapon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint DefaultWeapon
        {
            get { return _DefaultWeapon; }
            set { _DefaultWeapon = value; }
        }
        private uint _DefaultLevel;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="DefaultLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint DefaultLevel
        {
            get { return _DefaultLevel; }
            set { _DefaultLevel = value; }
        }
        private bool _Sex;
        /// <summary>
        /// A bool in Default format is written as a varint 0 or 1. Because false equals the
        /// default, it is omitted, and an absent Sex field reads back as false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="Sex", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue(default(bool))]
        public bool Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }
        private string _Desc = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        private string _ResName = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ResName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ResName
        {
            get { return _ResName; }
            set { _ResName = value; }
        }
        private string _Phrase = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Phrase", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Phrase
        {
            get { return _Phrase; }
            set { _Phrase = value; }
        }
        private int _Grade;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="Grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }
        private int _Currency;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="Currency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Currency
        {
            get { return _Currency; }
            set { _Currency = value; }
        }
        private float _Price;
        /// <summary>
        /// FixedSize writes Price as a 32-bit little-endian float under key byte 0x5D (tag 11, wire
        /// type 5). That is always four bytes regardless of the value, and 0.0f matches the default
        /// so it is skipped.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="Price", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private string _BagDesc = string.Empty;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="BagDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDesc
        {
            get { return _BagDesc; }
            set { _BagDesc = value; }
        }
        private string _SkillID = string.Empty;
        /// <summary>
        /// SkillID, AttackID and ItemID are strings, not numbers. This class keeps whatever text
        /// they hold as-is and does no parsing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="SkillID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillID
        {
            get { return _SkillID; }
            set { _SkillID = value; }
        }
        private string _AttackID = string.Empty;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="AttackID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AttackID
        {
            get { return _AttackID; }
            set { _AttackID = value; }
        }
        private string _ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        private string _Character = string.Empty;
        /// <summary>
        /// Tags 16 and above need a two-byte key. For example, Character's key is (16 &lt;&lt; 3) |
        /// 2 = 130, written as 0x82 0x01, while tags 1 to 15 fit in one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name="Character", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Character
        {
            get { return _Character; }
            set { _Character = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private string _ItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private uint _MaxWeapon;
        /// <summary>
        /// MaxWeapon is stored separately from DefaultWeapon, and these setters enforce no relation
        /// between the two.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name="MaxWeapon", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MaxWeapon
        {
            get { return _MaxWeapon; }
            set { _MaxWeapon = value; }
        }
        /// <summary>
        /// Keeps fields with undeclared tags so they survive a read-write round trip. The store is
        /// created only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
