/*
 * Configures one Gachabox entry as a protobuf-net message keyed by a Type string rather than an
 * ID. It holds OncePrice and MultiplePrice pairs, each a currency string plus an int price, along
 * with MultipleCount, SpecialCount, a FreeInterval string and the item type, ID and amount. Each
 * property wraps a private field, so values are stored and serialised exactly as set.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GachaboxConfigDefine")]
    public class GachaboxConfigDefine : global::ProtoBuf.IExtensible
    {
		
		public GachaboxConfigDefine() {}
		
        /// <summary>
        /// Tag 1 is the string Type and there is no numeric key, so records are told apart only by
        /// this text; an empty Type is the default and is omitted.
        /// </summary>
        private string _Type = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        /// <summary>
        /// Each price is a pair: a currency string on one tag and an int price on the next (2 and 3
        /// for OncePrice, 4 and 5 for MultiplePrice). The class doesn't check the currency string
        /// against any other record.
        /// </summary>
        private string _OncePrice_Currency = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="OncePrice_Currency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string OncePrice_Currency
        {
            get { return _OncePrice_Currency; }
            set { _OncePrice_Currency = value; }
        }
        /// <summary>
        /// A price of 0 is the default and isn't written, so a missing price and a zero price read
        /// back the same. A negative price is valid for the format but costs ten bytes.
        /// </summary>
        private int _OncePrice_Price;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="OncePrice_Price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int OncePrice_Price
        {
            get { return _OncePrice_Price; }
            set { _OncePrice_Price = value; }
        }
        private string _MultiplePrice_Currency = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="MultiplePrice_Currency", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string MultiplePrice_Currency
        {
            get { return _MultiplePrice_Currency; }
            set { _MultiplePrice_Currency = value; }
        }
        private int _MultiplePrice_Price;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="MultiplePrice_Price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MultiplePrice_Price
        {
            get { return _MultiplePrice_Price; }
            set { _MultiplePrice_Price = value; }
        }
        private int _MultipleCount;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="MultipleCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MultipleCount
        {
            get { return _MultipleCount; }
            set { _MultipleCount = value; }
        }
        private int _SpecialCount;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="SpecialCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int SpecialCount
        {
            get { return _SpecialCount; }
            set { _SpecialCount = value; }
        }
        /// <summary>
        /// FreeInterval is text, not a number, so its reader has to parse it; switching it to an
        /// int would change its wire type from 2 to 0 and break existing data.
        /// </summary>
        private string _FreeInterval = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="FreeInterval", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FreeInterval
        {
            get { return _FreeInterval; }
            set { _FreeInterval = value; }
        }
        private string _ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        private string _ItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        /// <summary>
        /// Amount on tag 11 is a varint with key byte 0x58, so an Amount of 10 is written as 0x58
        /// 0x0A, and an Amount of 0 is left out.
        /// </summary>
        private int _Amount;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="Amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
