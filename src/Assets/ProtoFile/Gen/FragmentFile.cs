/*
 * Packs a whole fragment table into one protobuf-net message that holds a list of FragmentDefine
 * entries under tag 1.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="FragmentFile")]
    public class FragmentFile : global::ProtoBuf.IExtensible
    {
		
		public FragmentFile() {}
		
		/// <summary>
		/// The list is readonly with no setter, so deserialisation fills it in place. Each entry is
		/// a length-delimited sub-message, and reading into an object that already has entries
		/// appends to them.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.FragmentDefine> _Property = new global::System.Collections.Generic.List<gamedef.FragmentDefine>();
        [global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<gamedef.FragmentDefine> Property
        {
            get { return _Property; }
        }
  
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
