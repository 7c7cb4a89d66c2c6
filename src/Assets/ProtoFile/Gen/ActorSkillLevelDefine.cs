/*
 * A protobuf-net contract for one skill-level row: an unsigned ID, two strings, and int and float
 * fields, tagged 1 to 13. Each field is a property over a private backing field, and an extension
 * slot keeps undeclared fields. On read, fields can arrive in any tag order. A field absent from
 * the data keeps its initial value, empty string or zero.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    /// <summary>
    /// The contract Name is the message name that protobuf-net uses for this type, for example in
    /// generated schemas. It does not affect the bytes on the wire.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="ActorSkillLevelDefine")]
    public class ActorSkillLevelDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net uses this parameterless constructor to create the instance before it
		/// assigns members.
		/// </summary>
		public ActorSkillLevelDefine() {}
		
        private uint _ID;
        /// <summary>
        /// For a uint, TwosComplement is a plain varint, so small IDs are short. For example, ID
        /// 100 is the single byte 0x64.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private string _ActiveSkillType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ActiveSkillType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ActiveSkillType
        {
            get { return _ActiveSkillType; }
            set { _ActiveSkillType = value; }
        }
        private int _ActiveSkillUnlockLevel;
        /// <summary>
        /// With TwosComplement, a negative int is sign-extended to 64 bits and takes ten bytes on
        /// the wire. A positive value below 128 takes one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="ActiveSkillUnlockLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ActiveSkillUnlockLevel
        {
            get { return _ActiveSkillUnlockLevel; }
            set { _ActiveSkillUnlockLevel = value; }
        }
        private int _InitUIPointCount;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="InitUIPointCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int InitUIPointCount
        {
            get { return _InitUIPointCount; }
            set { _InitUIPointCount = value; }
        }
        private float _SkillMaxValue;
        /// <summary>
        /// Every float in this type uses FixedSize, which is four bytes per value regardless of its
        /// size.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="SkillMaxValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float SkillMaxValue
        {
            get { return _SkillMaxValue; }
            set { _SkillMaxValue = value; }
        }
        private float _ExtraMaxValue;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ExtraMaxValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ExtraMaxValue
        {
            get { return _ExtraMaxValue; }
            set { _ExtraMaxValue = value; }
        }
        private float _ExtraDefault;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="ExtraDefault", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ExtraDefault
        {
            get { return _ExtraDefault; }
            set { _ExtraDefault = value; }
        }
        private int _ExtraRowStart;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="ExtraRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ExtraRowStart
        {
            get { return _ExtraRowStart; }
            set { _ExtraRowStart = value; }
        }
        private float _ExtraValue;
        /// <summary>
        /// This property has the same name as AbilitySkillInfoDefine's tag 7 but is tag 10 here. On
        /// the wire, the tag identifies the field, not the name.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="ExtraValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ExtraValue
        {
            get { return _ExtraValue; }
            set { _ExtraValue = value; }
        }
        /// <summary>
        /// DefaultValue(default(float)) means a StarDefault of exactly 0 is skipped on write and
        /// restored as 0 on read.
        /// </summary>
        private float _StarDefault;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="StarDefault", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float StarDefault
        {
            get { return _StarDefault; }
            set { _StarDefault = value; }
        }
        private int _StarRowStart;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="StarRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int StarRowStart
        {
            get { return _StarRowStart; }
            set { _StarRowStart = value; }
        }
        private float _StarValue;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="StarValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float StarValue
        {
            get { return _StarValue; }
            set { _StarValue = value; }
        }
        /// <summary>
        /// Holds the undeclared fields from a read so they are written back out again.
        /// GetExtensionObject creates the store only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
