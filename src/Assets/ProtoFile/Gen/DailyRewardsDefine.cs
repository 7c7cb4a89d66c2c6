/*
 * Holds one daily-reward record as a protobuf-net message. It has an integer key, Type, Title and
 * Description text, MinVipLevel and DoubleRewards ints, and three reward fields kept as strings.
 * Each property simply reads and writes a private field without checks, so any value set in code
 * is serialised exactly as given.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="DailyRewardsDefine")]
    public class DailyRewardsDefine : global::ProtoBuf.IExtensible
    {
		
		public DailyRewardsDefine() {}
		
        /// <summary>
        /// ID is a signed int here, while other records in this set use uint or string keys; code
        /// that matches IDs across records has to convert between them.
        /// </summary>
        private int _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Type = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _Title = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private int _MinVipLevel;
        /// <summary>
        /// MinVipLevel and DoubleRewards default to 0, which is not written. A record lacking them
        /// reads back exactly like one that set them to 0, so 0 cannot be told apart from absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="MinVipLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int MinVipLevel
        {
            get { return _MinVipLevel; }
            set { _MinVipLevel = value; }
        }
        private int _DoubleRewards;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="DoubleRewards", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DoubleRewards
        {
            get { return _DoubleRewards; }
            set { _DoubleRewards = value; }
        }
        /// <summary>
        /// RewardsID, RewardsType and RewardsCount are all strings on tags 7 to 9, so the count is
        /// text in the data and has to be parsed before any arithmetic. Changing one of them to an
        /// int would change its wire type and break existing data.
        /// </summary>
        private string _RewardsID = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="RewardsID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardsID
        {
            get { return _RewardsID; }
            set { _RewardsID = value; }
        }
        private string _RewardsType = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="RewardsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardsType
        {
            get { return _RewardsType; }
            set { _RewardsType = value; }
        }
        private string _RewardsCount = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="RewardsCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardsCount
        {
            get { return _RewardsCount; }
            set { _RewardsCount = value; }
        }
        /// <summary>
        /// This object holds fields whose tags the class doesn't declare; protobuf-net creates it
        /// on demand, so data carrying extra tags keeps them when written back.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
