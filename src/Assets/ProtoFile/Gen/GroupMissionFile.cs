/*
 * Wraps a list of GroupMissionDefine records as the one repeated field of a protobuf-net message,
 * written entry by entry under tag 1 in list order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GroupMissionFile")]
    public class GroupMissionFile : global::ProtoBuf.IExtensible
    {
		
		public GroupMissionFile() {}
		
		/// <summary>
		/// The getter-only readonly list is filled in place by the serializer, so deserializing
		/// into an instance that already holds items appends rather than replaces.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.GroupMissionDefine> _Property = new global::System.Collections.Generic.List<gamedef.GroupMissionDefine>();
        [global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<gamedef.GroupMissionDefine> Property
        {
            get { return _Property; }
        }
  
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
