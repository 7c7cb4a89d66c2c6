/*
 * Holds one pet level record as a protobuf-net contract of seven numbered fields, so the record
 * can be read from or written to the protocol buffers wire format. Each property only reads and
 * writes its own backing field, and nothing here checks or derives a value. The unsigned fields
 * are sent as varints and the two floats as fixed four-byte values. Any field in the input that
 * this class does not declare is kept in the extension object, so it survives a read followed by a
 * write.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PetLevelDefine")]
    public class PetLevelDefine : global::ProtoBuf.IExtensible
    {
		
		public PetLevelDefine() {}
		
        private uint _ID;
        /// <summary>
        /// Members are matched on the wire by field number, not by name. Renumbering a member or
        /// changing its DataFormat makes existing encoded data land in the wrong member. Because
        /// the DefaultValue is 0, an ID of zero is left out when writing and still reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private uint _PetID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="PetID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint PetID
        {
            get { return _PetID; }
            set { _PetID = value; }
        }
        private uint _Level;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        private uint _Exp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint Exp
        {
            get { return _Exp; }
            set { _Exp = value; }
        }
        private float _GoldAdd;
        /// <summary>
        /// FixedSize writes the float as four raw bytes after the key 0x2D, which is (5 &lt;&lt; 3)
        /// | 5. So 1.5 and 1000.0 take the same space, and 0 is not written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="GoldAdd", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float GoldAdd
        {
            get { return _GoldAdd; }
            set { _GoldAdd = value; }
        }
        private float _ScoreAdd;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="ScoreAdd", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ScoreAdd
        {
            get { return _ScoreAdd; }
            set { _ScoreAdd = value; }
        }
        private uint _FightingCapacity;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="FightingCapacity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint FightingCapacity
        {
            get { return _FightingCapacity; }
            set { _FightingCapacity = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
