/*
 * Describes one mecha item as a protobuf-net message with fifteen optional fields, mostly text
 * references plus a few integer levels, and MechaFile carries a list of these records. Fields at
 * their defaults, an empty string or zero, are not written and come back as those defaults when
 * read. Unknown tags met while reading are kept in the extension object, so a rewrite carries them
 * along.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
	/// <summary>
	/// 战甲配置
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "MechaDefine")]
	public class MechaDefine : IExtensible
	{
		public MechaDefine()
		{
		}

		/// <summary>
		/// String fields start as string.Empty rather than null, so a record read from data that
		/// lacks the field still yields an empty string. A null assigned here is not written and
		/// reads back as empty.
		/// </summary>
		private string _ItemID = string.Empty;
		[ProtoMember(1, IsRequired = false, Name = "ItemID", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ItemID
		{
			get { return _ItemID; }
			set { _ItemID = value; }
		}

		private string _ItemType = string.Empty;
		[ProtoMember(2, IsRequired = false, Name = "ItemType", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ItemType
		{
			get { return _ItemType; }
			set { _ItemType = value; }
		}

		private string _IconName = string.Empty;
		[ProtoMember(3, IsRequired = false, Name = "IconName", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string IconName
		{
			get { return _IconName; }
			set { _IconName = value; }
		}

		private string _AssetName = string.Empty;
		[ProtoMember(4, IsRequired = false, Name = "AssetName", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string AssetName
		{
			get { return _AssetName; }
			set { _AssetName = value; }
		}

		private string _Name = string.Empty;
		[ProtoMember(5, IsRequired = false, Name = "Name", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		private string _CharacterID = string.Empty;
		[ProtoMember(6, IsRequired = false, Name = "CharacterID", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string CharacterID
		{
			get { return _CharacterID; }
			set { _CharacterID = value; }
		}

		/// <summary>
		/// UnlockEvoleLevel and UnlockRunesLevel are plain varints. A level of 0 is not written, so
		/// after reading, 0 and an absent value cannot be told apart.
		/// </summary>
		private int _UnlockEvoleLevel;
		[ProtoMember(7, IsRequired = false, Name = "UnlockEvoleLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int UnlockEvoleLevel
		{
			get { return _UnlockEvoleLevel; }
			set { _UnlockEvoleLevel = value; }
		}

		private int _UnlockRunesLevel;
		[ProtoMember(8, IsRequired = false, Name = "UnlockRunesLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int UnlockRunesLevel
		{
			get { return _UnlockRunesLevel; }
			set { _UnlockRunesLevel = value; }
		}

		private string _Description = string.Empty;
		[ProtoMember(9, IsRequired = false, Name = "Description", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		/// <summary>
		/// Tags 1 to 15 fit in a one-byte key. BagDescription at tag 10 uses the key 0x52, which is
		/// 10 shifted left three bits and ORed with wire type 2 for length-delimited text.
		/// </summary>
		private string _BagDescription = string.Empty;
		[ProtoMember(10, IsRequired = false, Name = "BagDescription", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string BagDescription
		{
			get { return _BagDescription; }
			set { _BagDescription = value; }
		}

		/// <summary>
		/// The three Init levels follow the same rule: zero is skipped, and under TwosComplement
		/// each negative value costs ten bytes.
		/// </summary>
		private int _InitLevel;
		[ProtoMember(11, IsRequired = false, Name = "InitLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int InitLevel
		{
			get { return _InitLevel; }
			set { _InitLevel = value; }
		}

		private int _InitStarLevel;
		[ProtoMember(12, IsRequired = false, Name = "InitStarLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int InitStarLevel
		{
			get { return _InitStarLevel; }
			set { _InitStarLevel = value; }
		}

		private int _InitRunesLevel;
		[ProtoMember(13, IsRequired = false, Name = "InitRunesLevel", DataFormat = DataFormat.TwosComplement)]
		[DefaultValue(0)]
		public int InitRunesLevel
		{
			get { return _InitRunesLevel; }
			set { _InitRunesLevel = value; }
		}

		private string _Grade = string.Empty;
		[ProtoMember(14, IsRequired = false, Name = "Grade", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string Grade
		{
			get { return _Grade; }
			set { _Grade = value; }
		}

		private string _ActiveSkillID = string.Empty;
		[ProtoMember(15, IsRequired = false, Name = "ActiveSkillID", DataFormat = DataFormat.Default)]
		[DefaultValue("")]
		public string ActiveSkillID
		{
			get { return _ActiveSkillID; }
			set { _ActiveSkillID = value; }
		}

		/// <summary>
		/// Holds the fields this class does not declare. Extensible.GetExtensionObject creates this
		/// storage on demand only when createIfMissing is true, and otherwise it may stay null.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
