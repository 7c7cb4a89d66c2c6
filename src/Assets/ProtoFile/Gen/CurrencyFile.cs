/*
 * Wraps a list of CurrencyDefine entries as one protobuf-net message, so a whole currency table is
 * read or written in a single call.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="CurrencyFile")]
    public class CurrencyFile : global::ProtoBuf.IExtensible
    {
		
		public CurrencyFile() {}
		
		/// <summary>
		/// The list is readonly and has no setter, so protobuf-net adds decoded entries into this
		/// same instance. Merging into an existing object therefore appends to its entries, and an
		/// empty list writes no bytes.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.CurrencyDefine> _Property = new global::System.Collections.Generic.List<gamedef.CurrencyDefine>();
        [global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<gamedef.CurrencyDefine> Property
        {
            get { return _Property; }
        }
  
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
