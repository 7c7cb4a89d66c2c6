/*
 * Holds one free-star reward as a protobuf-net message: an int StarID and three reward strings for
 * ID, type and count, each behind a plain property.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="FreeStarRewardDefine")]
    public class FreeStarRewardDefine : global::ProtoBuf.IExtensible
    {
		
		public FreeStarRewardDefine() {}
		
        /// <summary>
        /// A StarID of 0 equals the default and is not written, so a stream lacking tag 1 and one
        /// with StarID 0 read back the same.
        /// </summary>
        private int _StarID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="StarID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int StarID
        {
            get { return _StarID; }
            set { _StarID = value; }
        }
        private string _RewardID = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="RewardID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardID
        {
            get { return _RewardID; }
            set { _RewardID = value; }
        }
        private string _RewardType = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="RewardType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardType
        {
            get { return _RewardType; }
            set { _RewardType = value; }
        }
        /// <summary>
        /// RewardCount is a string on tag 4 rather than a number, so it is written with wire type 2
        /// (key byte 0x22) and needs parsing before any numeric use. Changing its type would break
        /// existing data.
        /// </summary>
        private string _RewardCount = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="RewardCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string RewardCount
        {
            get { return _RewardCount; }
            set { _RewardCount = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
