using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="PowerUpDefine")]
    public class PowerUpDefine : global::ProtoBuf.IExtensible
    {
		
		public PowerUpDefine() {}
		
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
        private string _Category = string.Empty;
        /// <summary>
        /// Category takes field 3, so Name, IconName, Des, BagDescription and AbilityType sit one
        /// number higher here than in the pick-up item contract. Bytes of one type read as the
        /// other would shift each of these strings into the neighbouring member.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Category", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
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
        private string _BagDescription = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="BagDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BagDescription
        {
            get { return _BagDescription; }
            set { _BagDescription = value; }
        }
        private string _AbilityType = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="AbilityType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AbilityType
        {
            get { return _AbilityType; }
            set { _AbilityType = value; }
        }
        private int _EffectOpportunity;
        /// <summary>
        /// EffectOpportunity, UseMode and IsDeadRemove are signed ints with no range check. Any
        /// value, negatives included, is stored and round-trips unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="EffectOpportunity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int EffectOpportunity
        {
            get { return _EffectOpportunity; }
            set { _EffectOpportunity = value; }
        }
        private int _UseMode;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="UseMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int UseMode
        {
            get { return _UseMode; }
            set { _UseMode = value; }
        }
        private float _LastTime;
        /// <summary>
        /// LastTime is a float encoded as four fixed bytes after the key 0x5D, which is (11
        /// &lt;&lt; 3) | 5. Its default is 0, and a value of 0 is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="LastTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float LastTime
        {
            get { return _LastTime; }
            set { _LastTime = value; }
        }
        private int _IsDeadRemove;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="IsDeadRemove", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IsDeadRemove
        {
            get { return _IsDeadRemove; }
            set { _IsDeadRemove = value; }
        }
        private uint _SellPrice;
        /// <summary>
        /// SellPrice is unsigned, so assigning it from an int needs an explicit cast. In an
        /// unchecked context, -1 becomes 4294967295.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="SellPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint SellPrice
        {
            get { return _SellPrice; }
            set { _SellPrice = value; }
        }
        private string _Ways = string.Empty;
        /// <summary>
        /// Ways is the last member, at field 14. Any new member must take a number not already used
        /// in this class, or stored data will decode into the wrong property.
        /// </summary>
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="Ways", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Ways
        {
            get { return _Ways; }
            set { _Ways = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Lets protobuf-net keep fields that this class does not declare, creating the store only
        /// when asked to. Rewriting a record therefore preserves those fields.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
