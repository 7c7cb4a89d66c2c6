/*
 * Describes one skill record for protobuf-net: a skill id, an item id, an attack value and a
 * cooling time, each an optional field that the serializer reads and writes through its property.
 * A field equal to its declared default of 0 is left out of the encoded message, and tags the
 * contract does not know are kept in the extension object so they survive a read and rewrite.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="SkillDefine")]
    public class SkillDefine : global::ProtoBuf.IExtensible
    {
		
		public SkillDefine() {}
		
        private uint _ID;
        /// <summary>
        /// Tag 1 is the field's wire identity; TwosComplement stores the uint as a plain varint, so
        /// small ids take few bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private uint _ItemID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private float _ATK;
        /// <summary>
        /// FixedSize writes the float as 4 bytes, the standard encoding for protobuf float fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ATK", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ATK
        {
            get { return _ATK; }
            set { _ATK = value; }
        }
        private float _CoolingTime;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="CoolingTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float CoolingTime
        {
            get { return _CoolingTime; }
            set { _CoolingTime = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
