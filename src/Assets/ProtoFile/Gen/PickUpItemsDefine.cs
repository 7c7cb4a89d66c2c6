using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PickUpItemsDefine")]
    public class PickUpItemsDefine : global::ProtoBuf.IExtensible
    {
		
		public PickUpItemsDefine() {}
		
        private string _ID = string.Empty;
        /// <summary>
        /// Unlike the numeric IDs of the level records, this ID is a length-delimited string with
        /// the key 0x0A, which is (1 &lt;&lt; 3) | 2. An empty ID takes no space on the wire, so
        /// after decoding it cannot be told apart from a missing one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ItemType = string.Empty;
        /// <summary>
        /// ItemType and AbilityType are free-form strings; this class places no limit on what they
        /// contain.
        /// </summary>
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
        private string _Des = string.Empty;
        /// <summary>
        /// Des and BagDescription are separate fields, numbers 5 and 6. Each property returns
        /// exactly the reference stored in it, with no trimming or formatting.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="Des", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Des
        {
            get { return _Des; }
            set { _Des = value; }
        }
        private string _BagDescription = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="BagDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDescription
        {
            get { return _BagDescription; }
            set { _BagDescription = value; }
        }
        private string _AbilityType = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="AbilityType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AbilityType
        {
            get { return _AbilityType; }
            set { _AbilityType = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
