using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PetSkillLevelDefine")]
    public class PetSkillLevelDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net creates instances through this public parameterless constructor when
		/// deserializing. Removing it, or giving it required parameters, would stop that.
		/// </summary>
		public PetSkillLevelDefine() {}
		
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Strings are length-delimited on the wire: the key 0x12, which is (2 &lt;&lt; 3) | 2,
        /// then the UTF-8 byte length, then the bytes. A SkillID of five ASCII characters therefore
        /// takes seven bytes in all. Because the default is an empty string, an empty SkillID is
        /// not written.
        /// </summary>
        private string _SkillID = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="SkillID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillID
        {
            get { return _SkillID; }
            set { _SkillID = value; }
        }
        private int _Level;
        /// <summary>
        /// Level is a signed int encoded with TwosComplement. A negative value is written as a
        /// ten-byte varint, while any value from 0 to 127 takes one byte after the key.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        private string _TitleA = string.Empty;
        /// <summary>
        /// TitleA and TitleB are separate length-delimited strings at field numbers 4 and 5.
        /// Assigning null skips the field when writing, so after a round trip it reads back as
        /// string.Empty, not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="TitleA", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string TitleA
        {
            get { return _TitleA; }
            set { _TitleA = value; }
        }
        private string _TitleB = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="TitleB", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string TitleB
        {
            get { return _TitleB; }
            set { _TitleB = value; }
        }
        private string _SkillDescName = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="SkillDescName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillDescName
        {
            get { return _SkillDescName; }
            set { _SkillDescName = value; }
        }
        private string _SkillDescInfo = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="SkillDescInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillDescInfo
        {
            get { return _SkillDescInfo; }
            set { _SkillDescInfo = value; }
        }
        private string _SkillIconName = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="SkillIconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillIconName
        {
            get { return _SkillIconName; }
            set { _SkillIconName = value; }
        }
        private string _SkillParaFormat = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="SkillParaFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillParaFormat
        {
            get { return _SkillParaFormat; }
            set { _SkillParaFormat = value; }
        }
        private string _SkillCoolDownFormat = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="SkillCoolDownFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillCoolDownFormat
        {
            get { return _SkillCoolDownFormat; }
            set { _SkillCoolDownFormat = value; }
        }
        private float _MaxPara;
        /// <summary>
        /// MaxPara and the other float members use fixed 32-bit encoding: the key (11 &lt;&lt; 3) |
        /// 5 = 0x5D, followed by four bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="MaxPara", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float MaxPara
        {
            get { return _MaxPara; }
            set { _MaxPara = value; }
        }
        private float _MaxCoolDown;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="MaxCoolDown", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float MaxCoolDown
        {
            get { return _MaxCoolDown; }
            set { _MaxCoolDown = value; }
        }
        private int _IsApplyDragonRunes;
        /// <summary>
        /// IsApplyDragonRunes and IsReviveSkill are ints, not bools. Nothing here limits them to 0
        /// and 1, so any integer survives a round trip unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="IsApplyDragonRunes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IsApplyDragonRunes
        {
            get { return _IsApplyDragonRunes; }
            set { _IsApplyDragonRunes = value; }
        }
        private int _IsReviveSkill;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="IsReviveSkill", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IsReviveSkill
        {
            get { return _IsReviveSkill; }
            set { _IsReviveSkill = value; }
        }
        private string _EffectNames = string.Empty;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="EffectNames", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string EffectNames
        {
            get { return _EffectNames; }
            set { _EffectNames = value; }
        }
        private float _CoolDownDefault;
        /// <summary>
        /// From field 16 on, the key no longer fits in one byte. CoolDownDefault's key is (16
        /// &lt;&lt; 3) | 5 = 133, which is written as the varint bytes 0x85 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name="CoolDownDefault", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float CoolDownDefault
        {
            get { return _CoolDownDefault; }
            set { _CoolDownDefault = value; }
        }
        private int _CoolDownRowStart;
        /// <summary>
        /// CoolDownRowStart and CoolDownValue, like the matching SkillPara trio at fields 19 to 21,
        /// are independent fields. Nothing in this class ties them together or checks their ranges.
        /// </summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name="CoolDownRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int CoolDownRowStart
        {
            get { return _CoolDownRowStart; }
            set { _CoolDownRowStart = value; }
        }
        private float _CoolDownValue;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name="CoolDownValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float CoolDownValue
        {
            get { return _CoolDownValue; }
            set { _CoolDownValue = value; }
        }
        private float _SkillParaDefault;
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name="SkillParaDefault", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float SkillParaDefault
        {
            get { return _SkillParaDefault; }
            set { _SkillParaDefault = value; }
        }
        private int _SkillParaRowStart;
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name="SkillParaRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int SkillParaRowStart
        {
            get { return _SkillParaRowStart; }
            set { _SkillParaRowStart = value; }
        }
        private float _SkillParaValue;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name="SkillParaValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float SkillParaValue
        {
            get { return _SkillParaValue; }
            set { _SkillParaValue = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Hands protobuf-net the store for fields whose numbers this class does not declare. A new
        /// store is created only when createIfMissing is true; otherwise the existing one is
        /// returned, which may be null, so a record read with no unknown fields keeps
        /// extensionObject null.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
