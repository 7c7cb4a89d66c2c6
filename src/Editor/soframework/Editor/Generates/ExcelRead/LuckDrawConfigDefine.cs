/*
 * Holds the settings of one lottery or chest type as a protobuf-net message of nine optional
 * fields, and LuckDrawConfigFile stores these records in bulk. Strings start empty and numbers
 * start at zero. Any field still at that default is skipped when writing, so an absent field reads
 * back unchanged. Tag numbers, not property names, identify fields on the wire, so existing tags
 * must keep their meaning.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
	/// <summary>
	/// 抽奖/宝箱配置
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "LuckDrawConfigDefine")]
	public class LuckDrawConfigDefine : IExtensible
	{
		public LuckDrawConfigDefine()
		{
		}

		private string _Type = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "Type", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string Type
		{
			get { return _Type; }
			set { _Type = value; }
		}

		/// <summary>
		/// When false, which is the default, the flag is not written at all; only true puts the
		/// field on the wire.
		/// </summary>
		private bool _IsCountDown;
		[ProtoMember(2, IsRequired = false, Name = "IsCountDown", DataFormat = DataFormat.Default)]
		[DefaultValue(false)]
		public bool IsCountDown
		{
			get { return _IsCountDown; }
			set { _IsCountDown = value; }
		}

		/// <summary>
		/// Kept as text whatever IsCountDown holds; this class neither parses it nor checks it
		/// against the flag.
		/// </summary>
		private string _CountDown = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "CountDown", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string CountDown
		{
			get { return _CountDown; }
			set { _CountDown = value; }
		}

		private string _UnitPaymentCurrency = string.Empty;
		[ProtoMember(4, IsRequired = false, Name = "UnitPaymentCurrency", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string UnitPaymentCurrency
		{
			get { return _UnitPaymentCurrency; }
			set { _UnitPaymentCurrency = value; }
		}

		/// <summary>
		/// This FixedSize float is always written as the key byte 0x2D plus four bytes, unless it
		/// equals 0, in which case it is omitted.
		/// </summary>
		private float _RatePrice;
		[ProtoMember(5, IsRequired = false, Name = "RatePrice", DataFormat = DataFormat.FixedSize)]
		[DefaultValue(0f)]
		public float RatePrice
		{
			get { return _RatePrice; }
			set { _RatePrice = value; }
		}

		private string _PaymentCurrency = string.Empty;
		[ProtoMember(6, IsRequired = false, Name = "PaymentCurrency", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string PaymentCurrency
		{
			get { return _PaymentCurrency; }
			set { _PaymentCurrency = value; }
		}

		private int _Price;
		[ProtoMember(7, IsRequired = false, Name = "Price", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int Price
		{
			get { return _Price; }
			set { _Price = value; }
		}

		private int _NormalRandom;
		[ProtoMember(8, IsRequired = false, Name = "NormalRandom", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int NormalRandom
		{
			get { return _NormalRandom; }
			set { _NormalRandom = value; }
		}

		private int _SpecialRandom;
		[ProtoMember(9, IsRequired = false, Name = "SpecialRandom", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int SpecialRandom
		{
			get { return _SpecialRandom; }
			set { _SpecialRandom = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
