/*
 * A protobuf-net contract for one skill's display data: six string fields tagged 1 to 6 and one
 * float tagged 7, each a property over a private backing field. It also has an extension slot, so
 * fields in a message that this contract does not declare are kept instead of lost.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="AbilitySkillInfoDefine")]
    public class AbilitySkillInfoDefine : global::ProtoBuf.IExtensible
    {
		
		public AbilitySkillInfoDefine() {}
		
        /// <summary>
        /// The string fields start empty rather than null, matching DefaultValue(""). A value equal
        /// to that default is not written, and a field missing from the message reads back as
        /// empty.
        /// </summary>
        private string _SkillType = string.Empty;
        /// <summary>
        /// The ProtoMember number is the wire tag. Changing it stops existing data from being read
        /// into this property.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="SkillType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillType
        {
            get { return _SkillType; }
            set { _SkillType = value; }
        }
        private string _SkillDescName = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="SkillDescName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillDescName
        {
            get { return _SkillDescName; }
            set { _SkillDescName = value; }
        }
        private string _SkillDescInfo = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="SkillDescInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillDescInfo
        {
            get { return _SkillDescInfo; }
            set { _SkillDescInfo = value; }
        }
        private string _SkillIconName = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="SkillIconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string SkillIconName
        {
            get { return _SkillIconName; }
            set { _SkillIconName = value; }
        }
        private string _BasicDesc = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="BasicDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BasicDesc
        {
            get { return _BasicDesc; }
            set { _BasicDesc = value; }
        }
        private string _ValueFormat = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="ValueFormat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ValueFormat
        {
            get { return _ValueFormat; }
            set { _ValueFormat = value; }
        }
        private float _ExtraValue;
        /// <summary>
        /// FixedSize writes the float as four raw bytes, which is the standard protobuf encoding
        /// for a float. A value of 0 equals the DefaultValue and is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ExtraValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ExtraValue
        {
            get { return _ExtraValue; }
            set { _ExtraValue = value; }
        }
        /// <summary>
        /// Stores the undeclared fields. GetExtensionObject creates the store only when
        /// createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
