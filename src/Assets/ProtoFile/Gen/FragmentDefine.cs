/*
 * Describes one fragment entry as a protobuf-net message with fourteen tagged fields: a string
 * key, several display strings, a Grade, unsigned price and exp values, exchange settings and a
 * Ways string. FragmentFile keeps a list of these, writing each as a nested message under its tag
 * 1. Each property reads and writes a private field without validation. String fields start empty,
 * so missing data reads back as empty strings.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="FragmentDefine")]
    public class FragmentDefine : global::ProtoBuf.IExtensible
    {
		
		public FragmentDefine() {}
		
        /// <summary>
        /// This is a string key, like CurrencyDefine's ID; an empty ID counts as the default and is
        /// omitted from the output.
        /// </summary>
        private string _ID = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ItemType = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemType
        {
            get { return _ItemType; }
            set { _ItemType = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private string _IconBGName = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="IconBGName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconBGName
        {
            get { return _IconBGName; }
            set { _IconBGName = value; }
        }
        private string _Desc = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        private string _BagDesc = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="BagDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDesc
        {
            get { return _BagDesc; }
            set { _BagDesc = value; }
        }
        /// <summary>
        /// Grade is a signed int on tag 8, and this class places no range on it.
        /// </summary>
        private int _Grade;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Grade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Grade
        {
            get { return _Grade; }
            set { _Grade = value; }
        }
        /// <summary>
        /// SellPrice, ExpProvideDataExp and ExpProvideDataPrice are uint, so they cannot go
        /// negative. A value of 0 is the default and is not written; a SellPrice of 150 is encoded
        /// as 0x48 0x96 0x01.
        /// </summary>
        private uint _SellPrice;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="SellPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint SellPrice
        {
            get { return _SellPrice; }
            set { _SellPrice = value; }
        }
        private uint _ExpProvideDataExp;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="ExpProvideDataExp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ExpProvideDataExp
        {
            get { return _ExpProvideDataExp; }
            set { _ExpProvideDataExp = value; }
        }
        private uint _ExpProvideDataPrice;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="ExpProvideDataPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ExpProvideDataPrice
        {
            get { return _ExpProvideDataPrice; }
            set { _ExpProvideDataPrice = value; }
        }
        /// <summary>
        /// FragmentExchangeRate is text on tag 12, while FragmentExchangeRatePrice on tag 13 is an
        /// int, so the two are read with different types; neither is checked against the other
        /// here.
        /// </summary>
        private string _FragmentExchangeRate = string.Empty;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="FragmentExchangeRate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FragmentExchangeRate
        {
            get { return _FragmentExchangeRate; }
            set { _FragmentExchangeRate = value; }
        }
        private int _FragmentExchangeRatePrice;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="FragmentExchangeRatePrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int FragmentExchangeRatePrice
        {
            get { return _FragmentExchangeRatePrice; }
            set { _FragmentExchangeRatePrice = value; }
        }
        /// <summary>
        /// Ways is a string on tag 14 with key byte 0x72; FragmentWaysDefine also carries a Ways
        /// string, but nothing in this class links the two.
        /// </summary>
        private string _Ways = string.Empty;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="Ways", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Ways
        {
            get { return _Ways; }
            set { _Ways = value; }
        }
        /// <summary>
        /// protobuf-net stores unrecognised fields here and creates the holder only when asked. As
        /// a result, fields beyond tag 14 in incoming data survive when this object is written
        /// again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
