/*
 * Wraps a list of GradeGroupDefine records as the single repeated field of a protobuf-net message;
 * each record is written as its own length-prefixed entry under tag 1, in list order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GradeGroupFile")]
    public class GradeGroupFile : global::ProtoBuf.IExtensible
    {
		
		public GradeGroupFile() {}
		
		/// <summary>
		/// The list is readonly with only a getter, so the serializer adds decoded records to it;
		/// reading into an instance that already holds items appends to them.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.GradeGroupDefine> _Property = new global::System.Collections.Generic.List<gamedef.GradeGroupDefine>();
        [global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<gamedef.GradeGroupDefine> Property
        {
            get { return _Property; }
        }
  
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
