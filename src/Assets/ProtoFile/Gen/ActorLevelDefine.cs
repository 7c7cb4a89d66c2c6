/*
 * Declares one per-level actor stat record as a protobuf-net message. It holds the actor it refers
 * to, a level with its maximum, paired current and maximum values for HP, attack and fighting
 * capacity, and currency and price. Each property wraps a private field keyed by tags 1 to 12. All
 * fields are optional, and those equal to their default of zero are omitted on write.
 * ActorLevelFile carries a list of these records.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="ActorLevelDefine")]
    public class ActorLevelDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net uses this parameterless constructor by default to create each instance
		/// before filling it from the stream.
		/// </summary>
		public ActorLevelDefine() {}
		
		private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private uint _ActorID;
        /// <summary>
        /// ActorID is held as a bare unsigned number. Nothing in this class checks it against any
        /// ActorDefine.ID.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ActorID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ActorID
        {
            get { return _ActorID; }
            set { _ActorID = value; }
        }
        private int _MaxLevel;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxLevel
        {
            get { return _MaxLevel; }
            set { _MaxLevel = value; }
        }
        private int _Level;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        private int _MaxHP;
        /// <summary>
        /// Each maximum and current value is a separate field. The setters store values as given,
        /// so nothing here keeps HP at or below MaxHP, Attack below MaxAttack, or Level below
        /// MaxLevel.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="MaxHP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxHP
        {
            get { return _MaxHP; }
            set { _MaxHP = value; }
        }
        private int _HP;
        /// <summary>
        /// Signed ints in TwosComplement are sign-extended. For example, an HP of -5 takes ten
        /// varint bytes, while 5 takes one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="HP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int HP
        {
            get { return _HP; }
            set { _HP = value; }
        }
        private int _MaxAttack;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="MaxAttack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxAttack
        {
            get { return _MaxAttack; }
            set { _MaxAttack = value; }
        }
        private int _Attack;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Attack
        {
            get { return _Attack; }
            set { _Attack = value; }
        }
        private int _MaxFightingCapacity;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="MaxFightingCapacity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxFightingCapacity
        {
            get { return _MaxFightingCapacity; }
            set { _MaxFightingCapacity = value; }
        }
        private int _FightingCapacity;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="FightingCapacity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int FightingCapacity
        {
            get { return _FightingCapacity; }
            set { _FightingCapacity = value; }
        }
        private int _Currency;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="Currency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Currency
        {
            get { return _Currency; }
            set { _Currency = value; }
        }
        private float _Price;
        /// <summary>
        /// Price is written as four fixed bytes under key 0x65, from (12 &lt;&lt; 3) | 5 = 101. A
        /// value of 0.0f equals the default and is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="Price", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        /// <summary>
        /// Keeps fields with undeclared tags so they are written back on re-serialization. It is
        /// created only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
