using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="ProductDefine")]
    public class ProductDefine : global::ProtoBuf.IExtensible
    {
		
		public ProductDefine() {}
		
        private string _ID = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _ItemRefType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="ItemRefType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ItemRefType
        {
            get { return _ItemRefType; }
            set { _ItemRefType = value; }
        }
        private int _ItemID;
        /// <summary>
        /// ItemID here is a signed int while ItemRefType is a string, and nothing in this class
        /// checks that the two agree.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="ItemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ItemID
        {
            get { return _ItemID; }
            set { _ItemID = value; }
        }
        /// <summary>
        /// The list is readonly and never null. Each Price element is written with its own key,
        /// 0x2D, followed by four bytes, and an empty list writes nothing. Deserializing into an
        /// existing instance appends to whatever the list already holds.
        /// </summary>
        private readonly global::System.Collections.Generic.List<float> _Price = new global::System.Collections.Generic.List<float>();
        [global::ProtoBuf.ProtoMember(5, Name="Price", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public global::System.Collections.Generic.List<float> Price
        {
            get { return _Price; }
        }
        private int _CkProductID;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="CkProductID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int CkProductID
        {
            get { return _CkProductID; }
            set { _CkProductID = value; }
        }
        private string _IosProductID = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="IosProductID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IosProductID
        {
            get { return _IosProductID; }
            set { _IosProductID = value; }
        }
        private int _IosProductIndex;
        /// <summary>
        /// IosProductIndex is a plain int. A value of 0 equals its default and is not written, so
        /// an index of 0 and a missing index decode the same way.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="IosProductIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IosProductIndex
        {
            get { return _IosProductIndex; }
            set { _IosProductIndex = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
