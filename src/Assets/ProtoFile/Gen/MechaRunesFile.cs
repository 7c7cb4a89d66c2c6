/*
 * Wraps a list of MechaRunesDefine records as the single repeated protobuf-net field at tag 1,
 * each record written as its own length-prefixed entry in list order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="MechaRunesFile")]
    public class MechaRunesFile : global::ProtoBuf.IExtensible
    {
		
		public MechaRunesFile() {}
		
		/// <summary>
		/// The list has no setter, so the serializer adds records to this instance; reading into a
		/// non-empty instance appends to what it already holds.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.MechaRunesDefine> _Property = new global::System.Collections.Generic.List<gamedef.MechaRunesDefine>();
        [global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<gamedef.MechaRunesDefine> Property
        {
            get { return _Property; }
        }
  
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
