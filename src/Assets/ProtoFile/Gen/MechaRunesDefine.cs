/*
 * Describes one mecha rune record as a protobuf-net message with sixteen optional fields at tags 1
 * to 16, mixing a uint ID, strings and ints. The parameterless constructor makes the instance, and
 * each field found in the data is set through its property. Absent fields stay at zero or the
 * empty string, and those defaults are omitted when writing. Value and UnlockLevel are stored as
 * strings while the cost and price fields are ints; the class converts none of them.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="MechaRunesDefine")]
    public class MechaRunesDefine : global::ProtoBuf.IExtensible
    {
		
		public MechaRunesDefine() {}
		
        /// <summary>
        /// ID is a uint written as an unsigned varint, so it never takes the ten-byte negative
        /// form; 0 equals the default and is not written, so a record with ID 0 cannot be told from
        /// one with no ID.
        /// </summary>
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// ItemID here is a string at tag 2, while ItemRefID at tag 14 is an int; both are kept
        /// side by side, and nothing links them.
        /// </summary>
        private string _ItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private int _MaxRunesLevel;
        /// <summary>
        /// MaxRunesLevel has no bound here; zero and negative values are stored as read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="MaxRunesLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxRunesLevel
        {
            get { return _MaxRunesLevel; }
            set { _MaxRunesLevel = value; }
        }
        private int _BuyMaxType;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="BuyMaxType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int BuyMaxType
        {
            get { return _BuyMaxType; }
            set { _BuyMaxType = value; }
        }
        private int _BuyMaxPrice;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="BuyMaxPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int BuyMaxPrice
        {
            get { return _BuyMaxPrice; }
            set { _BuyMaxPrice = value; }
        }
        private string _EffectType = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="EffectType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string EffectType
        {
            get { return _EffectType; }
            set { _EffectType = value; }
        }
        private string _Value = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private string _UnlockLevel = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="UnlockLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string UnlockLevel
        {
            get { return _UnlockLevel; }
            set { _UnlockLevel = value; }
        }
        private int _CostType;
        /// <summary>
        /// CostType and CostPrice are both ints, so a type code and its price travel as two
        /// unrelated varints.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="CostType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int CostType
        {
            get { return _CostType; }
            set { _CostType = value; }
        }
        private int _CostPrice;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="CostPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int CostPrice
        {
            get { return _CostPrice; }
            set { _CostPrice = value; }
        }
        private string _FramentType = string.Empty;
        /// <summary>
        /// FramentType is a string but FramentPrice is an int, unlike the CostType and CostPrice
        /// pair, so code reading both pairs must handle the type fields differently.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="FramentType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FramentType
        {
            get { return _FramentType; }
            set { _FramentType = value; }
        }
        private int _FramentPrice;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="FramentPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int FramentPrice
        {
            get { return _FramentPrice; }
            set { _FramentPrice = value; }
        }
        private int _ItemRefID;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="ItemRefID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ItemRefID
        {
            get { return _ItemRefID; }
            set { _ItemRefID = value; }
        }
        private string _FinalEvolveProductID = string.Empty;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="FinalEvolveProductID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FinalEvolveProductID
        {
            get { return _FinalEvolveProductID; }
            set { _FinalEvolveProductID = value; }
        }
        private string _FinalRunesProductID = string.Empty;
        /// <summary>
        /// Tag 16 is the first to need a two-byte key: 16*8+2 = 130 encodes as 0x82 0x01, so each
        /// field above tag 15 that is written costs one extra byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name="FinalRunesProductID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FinalRunesProductID
        {
            get { return _FinalRunesProductID; }
            set { _FinalRunesProductID = value; }
        }
        /// <summary>
        /// Stores fields with tags this class does not declare, so they survive a read-then-write
        /// pass.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
