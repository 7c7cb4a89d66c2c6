using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PickUpItemLevelDefine")]
    public class PickUpItemLevelDefine : global::ProtoBuf.IExtensible
    {
		
		public PickUpItemLevelDefine() {}
		
        private uint _ID;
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
        private int _Level;
        /// <summary>
        /// Level and MaxLevel are signed ints with no check between them. Level can exceed MaxLevel
        /// or go negative, and a negative value is written as a ten-byte varint.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        private int _MaxLevel;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MaxLevel
        {
            get { return _MaxLevel; }
            set { _MaxLevel = value; }
        }
        private string _FragmentID = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="FragmentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FragmentID
        {
            get { return _FragmentID; }
            set { _FragmentID = value; }
        }
        private float _DefaultValue;
        /// <summary>
        /// A property named DefaultValue sits beside the DefaultValue attribute. Inside the
        /// attribute brackets the name resolves to the type
        /// System.ComponentModel.DefaultValueAttribute, not to this property, so the two do not
        /// clash.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="DefaultValue", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float DefaultValue
        {
            get { return _DefaultValue; }
            set { _DefaultValue = value; }
        }
        private int _ValueRowStart;
        /// <summary>
        /// ValueRowStart and PriceRowStart are plain ints at fields 7 and 10. No link to Value or
        /// Price is enforced.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ValueRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ValueRowStart
        {
            get { return _ValueRowStart; }
            set { _ValueRowStart = value; }
        }
        private float _Value;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Value", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private int _DefaultPrice;
        /// <summary>
        /// DefaultPrice, PriceRowStart and Price are all signed ints, unlike the float Value, so a
        /// fractional price cannot be stored.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="DefaultPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DefaultPrice
        {
            get { return _DefaultPrice; }
            set { _DefaultPrice = value; }
        }
        private int _PriceRowStart;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="PriceRowStart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int PriceRowStart
        {
            get { return _PriceRowStart; }
            set { _PriceRowStart = value; }
        }
        private int _Price;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="Price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Gives protobuf-net the holder for fields this class does not recognise, creating it only
        /// when createIfMissing is true. Data written with a schema that has extra fields therefore
        /// keeps those fields when this object is serialized again.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
