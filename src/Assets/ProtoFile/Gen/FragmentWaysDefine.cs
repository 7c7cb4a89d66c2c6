/*
 * Pairs an unsigned ID with a Ways string as a small protobuf-net message, keeping any unknown
 * fields in its extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="FragmentWaysDefine")]
    public class FragmentWaysDefine : global::ProtoBuf.IExtensible
    {
		
		public FragmentWaysDefine() {}
		
        /// <summary>
        /// ID 0 is the default and isn't written, so a record with ID 0, an empty Ways and no
        /// extension data serialises to zero bytes.
        /// </summary>
        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Ways starts as string.Empty, so a message without tag 2 yields an empty string rather
        /// than null.
        /// </summary>
        private string _Ways = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Ways", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Ways
        {
            get { return _Ways; }
            set { _Ways = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
