/*
 * Defines two protobuf-net message types that share one shape: ShopFile carries a list of
 * ShopDefine entries and SkillFile a list of SkillDefine entries, each as repeated field 1 named
 * "Property". Each list is created once and exposed only through a getter, so callers and the
 * deserializer both work on that same instance. Fields the contract does not know are kept in an
 * extension object.
 */
namespace gamedef
{
	using global::System;
	using global::System.Collections.Generic;
	using global::ProtoBuf;
	
	[global::ProtoBuf.ProtoContractAttribute(Name=@"ShopFile")]
	[global::System.Serializable]
	public class ShopFile : global::ProtoBuf.IExtensible
	{
		private global::ProtoBuf.IExtension extensionObject;

		/// <summary>
		/// The list is initialized here and never reassigned, so Property is never null; a message
		/// with no entries yields an empty list.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.ShopDefine> _Property = new global::System.Collections.Generic.List<gamedef.ShopDefine>();
		[global::ProtoBuf.ProtoMemberAttribute(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.ShopDefine> Property
		{
			get { return _Property; }
		}
		
		/// <summary>
		/// Passes the field by ref so that an extension created when createIfMissing is true is
		/// stored and reused on later calls.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}


namespace gamedef
{
	using global::System;
	using global::System.Collections.Generic;
	using global::ProtoBuf;
	
	[global::ProtoBuf.ProtoContractAttribute(Name=@"SkillFile")]
	[global::System.Serializable]
	public class SkillFile : global::ProtoBuf.IExtensible
	{
		private global::ProtoBuf.IExtension extensionObject;

		/// <summary>
		/// As in ShopFile, this list is created once, never replaced, and stays empty when no skill
		/// entries are present.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.SkillDefine> _Property = new global::System.Collections.Generic.List<gamedef.SkillDefine>();
		[global::ProtoBuf.ProtoMemberAttribute(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.SkillDefine> Property
		{
			get { return _Property; }
		}
		
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
