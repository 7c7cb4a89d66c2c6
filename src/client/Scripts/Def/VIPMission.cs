/*
 * Defines protobuf-net contracts for VIP mission data: VIPMissionDefine is one record of eleven
 * optional fields, and VIPMissionFile carries a repeated list of them as field 1. Each property is
 * a plain getter and setter over a private backing field, and the ProtoMember number, not the
 * property name or order, identifies the field on the wire. Unknown fields met while reading are
 * kept in the extension object, so they survive a read and rewrite.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

using Gravity.IxvoVia;

namespace gamedef
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VIPMissionDefine")]
	public partial class VIPMissionDefine : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Parameterless constructor the serializer uses to create instances while reading.
		/// </summary>
		public VIPMissionDefine() {}
		
		private int _VipLevel;
		/// <summary>
		/// TwosComplement writes ints as plain varints, so a negative value takes ten bytes on the
		/// wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"VipLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int VipLevel
		{
			get { return _VipLevel; }
			set { _VipLevel = value; }
		}
		/// <summary>
		/// Strings start empty, matching their DefaultValue of "", so an untouched string counts as
		/// the default and is left out when writing.
		/// </summary>
		private string _VipIcon = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VipIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string VipIcon
		{
			get { return _VipIcon; }
			set { _VipIcon = value; }
		}
		private string _VipTitle = string.Empty;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"VipTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string VipTitle
		{
			get { return _VipTitle; }
			set { _VipTitle = value; }
		}
		private string _Description = string.Empty;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}
		private string _Type = string.Empty;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
		private int _TargetValue;
		/// <summary>
		/// Field numbers are the wire identity; renumbering any ProtoMember makes data written
		/// earlier read into the wrong fields.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"TargetValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int TargetValue
		{
			get { return _TargetValue; }
			set { _TargetValue = value; }
		}
		private int _ShopPackageID;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"ShopPackageID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ShopPackageID
		{
			get { return _ShopPackageID; }
			set { _ShopPackageID = value; }
		}
		/// <summary>
		/// Package and reward identifiers and the reward count are stored as strings, not numbers;
		/// this type does no parsing.
		/// </summary>
		private string _ForeverPackageID = string.Empty;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ForeverPackageID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string ForeverPackageID
		{
			get { return _ForeverPackageID; }
			set { _ForeverPackageID = value; }
		}
		private string _DailyRewardsID = string.Empty;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"DailyRewardsID", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string DailyRewardsID
		{
			get { return _DailyRewardsID; }
			set { _DailyRewardsID = value; }
		}
		private string _DailyRewardsType = string.Empty;
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"DailyRewardsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string DailyRewardsType
		{
			get { return _DailyRewardsType; }
			set { _DailyRewardsType = value; }
		}
		private string _DailyRewardsCount = string.Empty;
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"DailyRewardsCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string DailyRewardsCount
		{
			get { return _DailyRewardsCount; }
			set { _DailyRewardsCount = value; }
		}
		/// <summary>
		/// Store for unrecognized fields, created only when GetExtensionObject is asked with
		/// createIfMissing true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VIPMissionFile")]
	public partial class VIPMissionFile : global::ProtoBuf.IExtensible
	{
		public VIPMissionFile() {}
		/// <summary>
		/// The list exists from construction and has no setter, so reading adds parsed records to
		/// it instead of replacing it.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.VIPMissionDefine> _Property = new global::System.Collections.Generic.List<gamedef.VIPMissionDefine>();
		/// <summary>
		/// Repeated field without IsRequired; an empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.VIPMissionDefine> Property
		{
			get { return _Property; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
} // end namespace gamedef
