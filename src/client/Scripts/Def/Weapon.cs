/*
 * Defines protobuf-net contracts for weapon data: WeaponDefine holds one weapon record as eight
 * optional fields, and WeaponFile carries a repeated list of them as field 1. Integer fields use
 * varint encoding and the two float fields use fixed four-byte encoding. Each property simply
 * wraps a private backing field.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

using Gravity.IxvoVia;

namespace gamedef
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"WeaponDefine")]
	public partial class WeaponDefine : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Public parameterless constructor that the serializer calls to create instances.
		/// </summary>
		public WeaponDefine() {}
		
		/// <summary>
		/// A uint with TwosComplement is a varint: values below 128 take one byte and 300 takes
		/// two.
		/// </summary>
		private uint _ID;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
		/// <summary>
		/// Zero equals the DefaultValue and is left out when writing, so a reader cannot tell zero
		/// from absent.
		/// </summary>
		private int _Level;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int Level
		{
			get { return _Level; }
			set { _Level = value; }
		}
		private uint _ItemID;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ItemID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint ItemID
		{
			get { return _ItemID; }
			set { _ItemID = value; }
		}
		private uint _LinkActorID;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"LinkActorID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint LinkActorID
		{
			get { return _LinkActorID; }
			set { _LinkActorID = value; }
		}
		private float _ATK;
		/// <summary>
		/// FixedSize stores the float as four bytes whatever its value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ATK", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float ATK
		{
			get { return _ATK; }
			set { _ATK = value; }
		}
		private float _LevelUpConsume;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"LevelUpConsume", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		[global::System.ComponentModel.DefaultValue(default(float))]
		public float LevelUpConsume
		{
			get { return _LevelUpConsume; }
			set { _LevelUpConsume = value; }
		}
		private uint _ConsumeType;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ConsumeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint ConsumeType
		{
			get { return _ConsumeType; }
			set { _ConsumeType = value; }
		}
		private int _MaxLevel;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int MaxLevel
		{
			get { return _MaxLevel; }
			set { _MaxLevel = value; }
		}
		/// <summary>
		/// Holds fields this contract does not declare; created on first need.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"WeaponFile")]
	public partial class WeaponFile : global::ProtoBuf.IExtensible
	{
		public WeaponFile() {}
		/// <summary>
		/// Created with the object and never replaced; reading appends WeaponDefine records to it.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.WeaponDefine> _Property = new global::System.Collections.Generic.List<gamedef.WeaponDefine>();
		[global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.WeaponDefine> Property
		{
			get { return _Property; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
} // end namespace gamedef
