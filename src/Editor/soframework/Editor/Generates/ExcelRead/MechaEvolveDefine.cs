/*
 * Describes one evolution record of a mecha as a protobuf-net message: a numeric ID, item and icon
 * references, a star limit, purchase and cost figures, and fragment requirements. MechaEvolveFile
 * stores these records in a list. As in the other records, zero and empty values are left off the
 * wire. Unrecognised tags survive a read-write round trip through the extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
	/// <summary>
	/// 战甲进化
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "MechaEvolveDefine")]
	public class MechaEvolveDefine : IExtensible
	{
		public MechaEvolveDefine()
		{
		}

		/// <summary>
		/// ID is unsigned and varint-encoded, so it cannot go negative. An ID of 0 is never written
		/// and cannot be told apart from a missing ID.
		/// </summary>
		private uint _ID;
		[ProtoMember(1, IsRequired = false, Name = "ID", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0L)]
		public uint ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		private string _ItemID = string.Empty;
		[ProtoMember(2, IsRequired = false, Name = "ItemID", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ItemID
		{
			get { return _ItemID; }
			set { _ItemID = value; }
		}

		private string _IconName = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "IconName", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string IconName
		{
			get { return _IconName; }
			set { _IconName = value; }
		}

		private int _MaxStarLevel;
		[ProtoMember(4, IsRequired = false, Name = "MaxStarLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int MaxStarLevel
		{
			get { return _MaxStarLevel; }
			set { _MaxStarLevel = value; }
		}

		private int _BuyMaxCurrency;
		[ProtoMember(5, IsRequired = false, Name = "BuyMaxCurrency", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int BuyMaxCurrency
		{
			get { return _BuyMaxCurrency; }
			set { _BuyMaxCurrency = value; }
		}

		private int _BuyMaxPrice;
		[ProtoMember(6, IsRequired = false, Name = "BuyMaxPrice", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int BuyMaxPrice
		{
			get { return _BuyMaxPrice; }
			set { _BuyMaxPrice = value; }
		}

		/// <summary>
		/// Stored as a single string; this class neither splits nor validates its contents.
		/// </summary>
		private string _AttackIDs = string.Empty;
		[ProtoMember(7, IsRequired = false, Name = "AttackIDs", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string AttackIDs
		{
			get { return _AttackIDs; }
			set { _AttackIDs = value; }
		}

		/// <summary>
		/// CostCurrency and CostPrice are separate ints, and a record with both at 0 writes neither
		/// field.
		/// </summary>
		private int _CostCurrency;
		[ProtoMember(8, IsRequired = false, Name = "CostCurrency", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CostCurrency
		{
			get { return _CostCurrency; }
			set { _CostCurrency = value; }
		}

		private int _CostPrice;
		[ProtoMember(9, IsRequired = false, Name = "CostPrice", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CostPrice
		{
			get { return _CostPrice; }
			set { _CostPrice = value; }
		}

		/// <summary>
		/// CostFramentType and CostFramentCount are both strings, so this class does not check
		/// their contents as numbers or match them against each other.
		/// </summary>
		private string _CostFramentType = string.Empty;
		[ProtoMember(10, IsRequired = false, Name = "CostFramentType", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string CostFramentType
		{
			get { return _CostFramentType; }
			set { _CostFramentType = value; }
		}

		private string _CostFramentCount = string.Empty;
		[ProtoMember(11, IsRequired = false, Name = "CostFramentCount", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string CostFramentCount
		{
			get { return _CostFramentCount; }
			set { _CostFramentCount = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
