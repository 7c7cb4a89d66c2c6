/*
 * Describes one weighted entry of a lottery or chest as a protobuf-net message with five optional
 * fields, and LuckDrawFile carries these entries in bulk. A field still at zero or empty is left
 * off the wire and reads back as that initial value. Unknown tags are kept in the extension object
 * so they survive a read and rewrite.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
	/// <summary>
	/// 概率抽奖/宝箱
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "LuckDrawDefine")]
	public class LuckDrawDefine : IExtensible
	{
		public LuckDrawDefine()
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

		/// <summary>
		/// Tag 2 is a plain varint, so a Weight of 300 is written as the key byte 0x10 followed by
		/// 0xAC 0x02, while any negative weight takes ten bytes under TwosComplement.
		/// </summary>
		private int _Weight;
		[ProtoMember(2, IsRequired = false, Name = "Weight", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int Weight
		{
			get { return _Weight; }
			set { _Weight = value; }
		}

		private string _ItemType = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "ItemType", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ItemType
		{
			get { return _ItemType; }
			set { _ItemType = value; }
		}

		private string _ItemID = string.Empty;
		[ProtoMember(4, IsRequired = false, Name = "ItemID", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ItemID
		{
			get { return _ItemID; }
			set { _ItemID = value; }
		}

		private int _Amount;
		[ProtoMember(5, IsRequired = false, Name = "Amount", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int Amount
		{
			get { return _Amount; }
			set { _Amount = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
