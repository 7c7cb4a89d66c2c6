/*
 * Describes per-item level scaling for a mecha as a protobuf-net message with twenty-three
 * optional fields, and MechaLevelFile keeps these records in a list. Most groups (attack, fighting
 * capacity, defense, currency and CD) have a Default, a RowStart and a value or Max member. The
 * fields mix FixedSize floats, varint ints and strings, so changing a member's type changes its
 * wire type and makes data already written unreadable for that tag. Zero and empty values are
 * omitted and read back as those defaults.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
	/// <summary>
	/// 战甲等级
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "MechaLevelDefine")]
	public class MechaLevelDefine : IExtensible
	{
		public MechaLevelDefine()
		{
		}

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

		private int _MaxLevel;
		[ProtoMember(3, IsRequired = false, Name = "MaxLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int MaxLevel
		{
			get { return _MaxLevel; }
			set { _MaxLevel = value; }
		}

		/// <summary>
		/// MaxAttack and AttackDefault are floats, but MaxDefense is an int while DefenseDefault
		/// and DefenseValue are floats. The type differs from member to member, so check each one
		/// before copying values between groups.
		/// </summary>
		private float _MaxAttack;
		[ProtoMember(4, IsRequired = false, Name = "MaxAttack", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float MaxAttack
		{
			get { return _MaxAttack; }
			set { _MaxAttack = value; }
		}

		private float _AttackDefault;
		[ProtoMember(5, IsRequired = false, Name = "AttackDefault", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float AttackDefault
		{
			get { return _AttackDefault; }
			set { _AttackDefault = value; }
		}

		/// <summary>
		/// Row start fields are ints with no range check here; a value of 0 is omitted on write and
		/// reads back as 0.
		/// </summary>
		private int _AttackRowStart;
		[ProtoMember(6, IsRequired = false, Name = "AttackRowStart", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int AttackRowStart
		{
			get { return _AttackRowStart; }
			set { _AttackRowStart = value; }
		}

		private float _AttackValue;
		[ProtoMember(7, IsRequired = false, Name = "AttackValue", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float AttackValue
		{
			get { return _AttackValue; }
			set { _AttackValue = value; }
		}

		/// <summary>
		/// Fighting capacity members are all ints, unlike the float attack members.
		/// </summary>
		private int _MaxFightingCapacity;
		[ProtoMember(8, IsRequired = false, Name = "MaxFightingCapacity", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int MaxFightingCapacity
		{
			get { return _MaxFightingCapacity; }
			set { _MaxFightingCapacity = value; }
		}

		private int _FightingCapacityDefault;
		[ProtoMember(9, IsRequired = false, Name = "FightingCapacityDefault", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int FightingCapacityDefault
		{
			get { return _FightingCapacityDefault; }
			set { _FightingCapacityDefault = value; }
		}

		private int _FightingCapacityRowStart;
		[ProtoMember(10, IsRequired = false, Name = "FightingCapacityRowStart", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int FightingCapacityRowStart
		{
			get { return _FightingCapacityRowStart; }
			set { _FightingCapacityRowStart = value; }
		}

		private int _FightingCapacityValue;
		[ProtoMember(11, IsRequired = false, Name = "FightingCapacityValue", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int FightingCapacityValue
		{
			get { return _FightingCapacityValue; }
			set { _FightingCapacityValue = value; }
		}

		private int _MaxDefense;
		[ProtoMember(12, IsRequired = false, Name = "MaxDefense", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int MaxDefense
		{
			get { return _MaxDefense; }
			set { _MaxDefense = value; }
		}

		/// <summary>
		/// A FixedSize float takes its key plus four bytes. For example, a DefenseDefault of 1.5 is
		/// written as 0x6D followed by 00 00 C0 3F.
		/// </summary>
		private float _DefenseDefault;
		[ProtoMember(13, IsRequired = false, Name = "DefenseDefault", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float DefenseDefault
		{
			get { return _DefenseDefault; }
			set { _DefenseDefault = value; }
		}

		private int _DefenseRowStart;
		[ProtoMember(14, IsRequired = false, Name = "DefenseRowStart", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int DefenseRowStart
		{
			get { return _DefenseRowStart; }
			set { _DefenseRowStart = value; }
		}

		private float _DefenseValue;
		[ProtoMember(15, IsRequired = false, Name = "DefenseValue", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float DefenseValue
		{
			get { return _DefenseValue; }
			set { _DefenseValue = value; }
		}

		/// <summary>
		/// From tag 16 on, each key takes two varint bytes. The key for CurrencyDefault is 16
		/// shifted left three bits, which gives 128 and is written as 0x80 0x01.
		/// </summary>
		private int _CurrencyDefault;
		[ProtoMember(16, IsRequired = false, Name = "CurrencyDefault", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CurrencyDefault
		{
			get { return _CurrencyDefault; }
			set { _CurrencyDefault = value; }
		}

		private int _PriceDefault;
		[ProtoMember(17, IsRequired = false, Name = "PriceDefault", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int PriceDefault
		{
			get { return _PriceDefault; }
			set { _PriceDefault = value; }
		}

		private int _CurrencyRowStart;
		[ProtoMember(18, IsRequired = false, Name = "CurrencyRowStart", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CurrencyRowStart
		{
			get { return _CurrencyRowStart; }
			set { _CurrencyRowStart = value; }
		}

		private int _CurrencyValue;
		[ProtoMember(19, IsRequired = false, Name = "CurrencyValue", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CurrencyValue
		{
			get { return _CurrencyValue; }
			set { _CurrencyValue = value; }
		}

		/// <summary>
		/// PriceValue has no matching row start member. PriceDefault and PriceValue sit beside the
		/// currency trio.
		/// </summary>
		private int _PriceValue;
		[ProtoMember(20, IsRequired = false, Name = "PriceValue", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int PriceValue
		{
			get { return _PriceValue; }
			set { _PriceValue = value; }
		}

		private int _CDDefault;
		[ProtoMember(21, IsRequired = false, Name = "CDDefault", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CDDefault
		{
			get { return _CDDefault; }
			set { _CDDefault = value; }
		}

		private int _CDRowStart;
		[ProtoMember(22, IsRequired = false, Name = "CDRowStart", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int CDRowStart
		{
			get { return _CDRowStart; }
			set { _CDRowStart = value; }
		}

		/// <summary>
		/// CD is a string, while CDDefault and CDRowStart are ints, so its value is not parsed here
		/// or checked against them.
		/// </summary>
		private string _CD = string.Empty;
		[ProtoMember(23, IsRequired = false, Name = "CD", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string CD
		{
			get { return _CD; }
			set { _CD = value; }
		}

		/// <summary>
		/// Keeps unknown tags read from data, so records written with extra fields survive a read
		/// and rewrite.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
