/*
 * Describes a magic skill record for protobuf-net: ids for the skill, its item and the weapon it
 * links to, plus a current and a maximum level. Every field is optional and is written only when
 * it differs from 0, so a record read from data that lacks a field keeps 0 there. Unknown tags
 * found in the data are held in the extension object and written back when the record is
 * serialized again.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="SkillMagicDefine")]
    public class SkillMagicDefine : global::ProtoBuf.IExtensible
    {
		
		public SkillMagicDefine() {}
		
        private uint _ID;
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
        private uint _LinkWeaponID;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="LinkWeaponID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint LinkWeaponID
        {
            get { return _LinkWeaponID; }
            set { _LinkWeaponID = value; }
        }
        private int _Level;
        /// <summary>
        /// Level is a signed int under TwosComplement, so a negative value encodes as a ten-byte
        /// varint rather than a zigzag one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        private int _MaxLevel;
        /// <summary>
        /// Nothing here ties MaxLevel to Level; both are stored exactly as given.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxLevel
        {
            get { return _MaxLevel; }
            set { _MaxLevel = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
