using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="ShopDefine")]
    public class ShopDefine : global::ProtoBuf.IExtensible
    {
		
		public ShopDefine() {}
		
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private int _Type;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _ShopType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ShopType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ShopType
        {
            get { return _ShopType; }
            set { _ShopType = value; }
        }
        private string _Category = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Category", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        private int _ConsumeType;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="ConsumeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ConsumeType
        {
            get { return _ConsumeType; }
            set { _ConsumeType = value; }
        }
        private readonly global::System.Collections.Generic.List<float> _Price = new global::System.Collections.Generic.List<float>();
        [global::ProtoBuf.ProtoMember(6, Name="Price", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<float> Price
        {
            get { return _Price; }
        }
        private int _ShopPoint;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="ShopPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ShopPoint
        {
            get { return _ShopPoint; }
            set { _ShopPoint = value; }
        }
        private string _ProductID = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="ProductID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }
        private string _LinkType = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="LinkType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string LinkType
        {
            get { return _LinkType; }
            set { _LinkType = value; }
        }
        private string _LinkItemID = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="LinkItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string LinkItemID
        {
            get { return _LinkItemID; }
            set { _LinkItemID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
