/*
 * Describes a special item entry for protobuf-net: seven text fields (id, type, category, name,
 * icon name and two descriptions), followed by one int and one float of extra data. The strings
 * start empty rather than null, and DefaultValue("") makes the serializer skip any string left
 * empty, so an entry read from data that lacks a text field still gives an empty string for it. As
 * in the other generated contracts, unrecognized tags are kept in the extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="SpecialItemsDefine")]
    public class SpecialItemsDefine : global::ProtoBuf.IExtensible
    {
		
		public SpecialItemsDefine() {}
		
        /// <summary>
        /// Unlike the uint ids of the skill contracts, this ID is a string, so DataFormat.Default
        /// writes it length-prefixed.
        /// </summary>
        private string _ID = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            // A setter given null stores null, so the empty-string start holds only until the
            // property is first set.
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
        private string _ItemCategory = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ItemCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemCategory
        {
            get { return _ItemCategory; }
            set { _ItemCategory = value; }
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
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private string _BagDescription = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="BagDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDescription
        {
            get { return _BagDescription; }
            set { _BagDescription = value; }
        }
        private int _ExtraInfoInt;
        /// <summary>
        /// Tags 8 and 9 are the only numeric fields: the int is a varint and ExtraInfoFloat below
        /// is a 4-byte fixed value, and each is skipped when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="ExtraInfoInt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ExtraInfoInt
        {
            get { return _ExtraInfoInt; }
            set { _ExtraInfoInt = value; }
        }
        private float _ExtraInfoFloat;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="ExtraInfoFloat", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ExtraInfoFloat
        {
            get { return _ExtraInfoFloat; }
            set { _ExtraInfoFloat = value; }
        }
        /// <summary>
        /// Stays null until the serializer or a caller asks for it with createIfMissing set.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
