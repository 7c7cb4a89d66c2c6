using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PetStarDefine")]
    public class PetStarDefine : global::ProtoBuf.IExtensible
    {
		
		public PetStarDefine() {}
		
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ItemID = string.Empty;
        /// <summary>
        /// ItemID and FragmentID are strings here, unlike the unsigned numeric ID. They start as
        /// string.Empty, so a missing field reads back as empty rather than null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        private uint _Star;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint Star
        {
            get { return _Star; }
            set { _Star = value; }
        }
        private uint _MaxStarLevel;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="MaxStarLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MaxStarLevel
        {
            get { return _MaxStarLevel; }
            set { _MaxStarLevel = value; }
        }
        private int _Currency;
        /// <summary>
        /// Currency is a signed int while Price is unsigned. An unsigned varint takes at most five
        /// bytes, but a negative Currency costs ten.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="Currency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Currency
        {
            get { return _Currency; }
            set { _Currency = value; }
        }
        private uint _Price;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private string _FragmentID = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="FragmentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string FragmentID
        {
            get { return _FragmentID; }
            set { _FragmentID = value; }
        }
        private uint _FragmentCostColumn;
        /// <summary>
        /// A FragmentCostColumn of 300 is written as the key 0x40, which is (8 &lt;&lt; 3) | 0,
        /// followed by the varint bytes 0xAC 0x02. A value of 0 is not written, because it equals
        /// the declared default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="FragmentCostColumn", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint FragmentCostColumn
        {
            get { return _FragmentCostColumn; }
            set { _FragmentCostColumn = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
