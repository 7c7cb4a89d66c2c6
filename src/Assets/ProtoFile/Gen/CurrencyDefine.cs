/*
 * Defines one currency entry as a protobuf-net message of nine tagged fields, mixing strings,
 * signed integers and an unsigned ShopID. CurrencyFile holds a list of these, so each entry is
 * written as a nested, length-delimited message inside that file's tag 1. A private field backs
 * each property. String fields start empty, so a missing field reads back as an empty string.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="CurrencyDefine")]
    public class CurrencyDefine : global::ProtoBuf.IExtensible
    {
		
		public CurrencyDefine() {}
		
        /// <summary>
        /// The string ID on tag 1 goes out as key byte 0x0A (field 1, wire type 2), followed by its
        /// length and UTF-8 bytes; an empty ID matches DefaultValue and is left out.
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
        /// <summary>
        /// Type is a number here, while ItemType above is text; both are stored independently, and
        /// nothing in this class keeps them consistent.
        /// </summary>
        private int _Type;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private string _Des = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Des", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Des
        {
            get { return _Des; }
            set { _Des = value; }
        }
        /// <summary>
        /// Amount is a signed varint, so the format allows negative amounts but each costs ten
        /// bytes; zero is the default and is omitted.
        /// </summary>
        private int _Amount;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="Amount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private string _Extra = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Extra", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Extra
        {
            get { return _Extra; }
            set { _Extra = value; }
        }
        private uint _ShopID;
        /// <summary>
        /// ShopID is unsigned, so it cannot hold negative values; 0 is its default and is not
        /// written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="ShopID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
