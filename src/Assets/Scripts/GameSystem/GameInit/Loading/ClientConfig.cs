/*
 * Defines protobuf-net data contracts for the client's game data tables. ClientConfig bundles
 * fifty optional sections, one per table, each a nested message under its own field number from 1
 * to 50. TutorialItemFile and TutorialMissionFile each wrap a repeated list of row messages
 * (TutorialItemDefine and TutorialMissionDefine). When a ClientConfig is read from bytes, nested
 * section objects are created only for sections present in the data, so absent sections read back
 * as null. Every class implements IExtensible and keeps a private extensionObject where
 * protobuf-net stores fields it does not recognize, so data with newer field numbers can be read
 * and written again without losing them.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace gamedef
{
	/// <summary>
	/// Name on ProtoContract sets the message name protobuf-net uses when it describes the type in
	/// a schema. Binary data is matched by field number, not by this name. Serializable also marks
	/// the class for .NET runtime serialization, separately from protobuf.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="ClientConfig")]
	[global::System.Serializable]
    public class ClientConfig : global::ProtoBuf.IExtensible
	{
		
		/// <summary>
		/// Every section field starts as null. It changes only when its setter runs or the
		/// deserializer finds its field number in the input, so code reading a section must handle
		/// null for any table the data did not contain.
		/// </summary>
		private gamedef.ActorFile _Actor = null;

		private gamedef.WeaponFile _Weapon = null;

		private gamedef.ItemFile _Item = null;

		private gamedef.SkillFile _Skill = null;

		private gamedef.ShopFile _Shop = null;

		private gamedef.ActorLevelFile _ActorLevel = null;

		private gamedef.SkillMagicFile _SkillMagic = null;

		private gamedef.PetFile _Pet = null;

		private gamedef.PetLevelFile _PetLevel = null;

		private gamedef.PetStarFile _PetStar = null;

		private gamedef.FragmentFile _Fragment = null;

		private gamedef.FragmentWaysFile _FragmentWays = null;

		private gamedef.CollectWayFile _CollectWay = null;

		private gamedef.CurrencyFile _Currency = null;

		private gamedef.PowerUpFile _PowerUp = null;

		private gamedef.PackageFile _Package = null;

		private gamedef.ProductFile _Product = null;

		private gamedef.LuckDrawFile _LuckDraw = null;

		/// <summary>
		/// The lower-case spelling here is carried into the contract Name at field 19. Because the
		/// binary format keys on the number 19, the spelling affects only schema output.
		/// </summary>
		private gamedef.LuckDrawConfigFile _luckDrawConfig = null;

		private gamedef.GachaboxConfigFile _GachaboxConfig = null;

		private gamedef.DailyTaskFile _DailyTask = null;

		private gamedef.AchievementMissionsFile _AchievementMissions = null;

		private gamedef.LevelChallengeFile _LevelChallenge = null;

		private gamedef.LevelChaptersFile _LevelChapters = null;

		private gamedef.DailyRewardsFile _DailyRewards = null;

		private gamedef.LevelTaskFile _LevelTask = null;

		private gamedef.LevelsDataFile _LevelsData = null;

		private gamedef.LevelChapterStarFile _LevelChapterStar = null;

		private gamedef.SpecialItemsFile _SpecialItems = null;

		private gamedef.PickUpItemsFile _PickUpItems = null;

		private gamedef.PickUpItemLevelFile _PickUpItemLevel = null;

		private gamedef.VIPMissionFile _VIPMission = null;

		private gamedef.GradeGroupFile _GradeGroup = null;

		private gamedef.GroupRewardFile _GroupReward = null;

		private gamedef.GroupMissionFile _GroupMission = null;

		private gamedef.ActorSkillInforFile _ActorSkillInfor = null;

		private gamedef.AbilitySkillInfoFile _AbilitySkillInfo = null;

		private gamedef.ActorSkillLevelFile _ActorSkillLevel = null;

		private gamedef.PetSkillLevelFile _PetSkillLevel = null;

		private gamedef.MechaFile _Mecha = null;

		private gamedef.MechaLevelFile _MechaLevel = null;

		private gamedef.MechaEvolveFile _MechaEvolve = null;

		private gamedef.MechaRunesFile _MechaRunes = null;

		private gamedef.LoadingTipsFile _LoadingTips = null;

		private gamedef.TutorialItemFile _TutorialItem = null;

		private gamedef.TutorialMissionFile _TutorialMission = null;

		private gamedef.FreeStarRewardFile _FreeStarReward = null;

		private gamedef.KPIFile _KPI = null;

		private gamedef.AttackFile _Attack = null;

		private gamedef.GameDataDefaultFile _GameDataDefault = null;

		/// <summary>
		/// A lazily created store for unrecognized fields. It stays null until protobuf-net meets
		/// an unknown field while reading, or until a caller asks for it with createIfMissing set.
		/// </summary>
		private IExtension extensionObject;

		/// <summary>
		/// With IsRequired = false and DefaultValue(null), a null section is simply not written,
		/// and a missing field leaves the backing field at null on read. DataFormat.Default on a
		/// class-typed member writes the section as a length-prefixed embedded message. The number
		/// 1 is its identity on the wire, so changing or reusing a number makes stored data land in
		/// the wrong property or be dropped.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="Actor", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ActorFile Actor
		{
			// Returns the live section object rather than a copy, so changes made through it alter
			// this ClientConfig directly.
			get
			{
				return _Actor;
			}
			// No validation is done here. Assigning null removes the section from later
			// serialization, and assigning an object shared with another config makes both refer
			// to the same instance.
			set
			{
				_Actor = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Weapon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.WeaponFile Weapon
		{
			get
			{
				return _Weapon;
			}
			set
			{
				_Weapon = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ItemFile Item
		{
			get
			{
				return _Item;
			}
			set
			{
				_Item = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.SkillFile Skill
		{
			get
			{
				return _Skill;
			}
			set
			{
				_Skill = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="Shop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ShopFile Shop
		{
			get
			{
				return _Shop;
			}
			set
			{
				_Shop = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="ActorLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ActorLevelFile ActorLevel
		{
			get
			{
				return _ActorLevel;
			}
			set
			{
				_ActorLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="SkillMagic", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.SkillMagicFile SkillMagic
		{
			get
			{
				return _SkillMagic;
			}
			set
			{
				_SkillMagic = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="Pet", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PetFile Pet
		{
			get
			{
				return _Pet;
			}
			set
			{
				_Pet = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="PetLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PetLevelFile PetLevel
		{
			get
			{
				return _PetLevel;
			}
			set
			{
				_PetLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="PetStar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PetStarFile PetStar
		{
			get
			{
				return _PetStar;
			}
			set
			{
				_PetStar = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="Fragment", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.FragmentFile Fragment
		{
			get
			{
				return _Fragment;
			}
			set
			{
				_Fragment = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="FragmentWays", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.FragmentWaysFile FragmentWays
		{
			get
			{
				return _FragmentWays;
			}
			set
			{
				_FragmentWays = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="CollectWay", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.CollectWayFile CollectWay
		{
			get
			{
				return _CollectWay;
			}
			set
			{
				_CollectWay = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(14, IsRequired = false, Name="Currency", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.CurrencyFile Currency
		{
			get
			{
				return _Currency;
			}
			set
			{
				_Currency = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(15, IsRequired = false, Name="PowerUp", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PowerUpFile PowerUp
		{
			get
			{
				return _PowerUp;
			}
			set
			{
				_PowerUp = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(16, IsRequired = false, Name="Package", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PackageFile Package
		{
			get
			{
				return _Package;
			}
			set
			{
				_Package = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(17, IsRequired = false, Name="Product", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ProductFile Product
		{
			get
			{
				return _Product;
			}
			set
			{
				_Product = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(18, IsRequired = false, Name="LuckDraw", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LuckDrawFile LuckDraw
		{
			get
			{
				return _LuckDraw;
			}
			set
			{
				_LuckDraw = value;
			}
		}
		
		/// <summary>
		/// The contract Name repeats the lower-case property name. Field number 19 is what readers
		/// of existing data depend on.
		/// </summary>
		[global::ProtoBuf.ProtoMember(19, IsRequired = false, Name="luckDrawConfig", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LuckDrawConfigFile luckDrawConfig
		{
			get
			{
				return _luckDrawConfig;
			}
			set
			{
				_luckDrawConfig = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name="GachaboxConfig", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.GachaboxConfigFile GachaboxConfig
		{
			get
			{
				return _GachaboxConfig;
			}
			set
			{
				_GachaboxConfig = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(21, IsRequired = false, Name="DailyTask", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.DailyTaskFile DailyTask
		{
			get
			{
				return _DailyTask;
			}
			set
			{
				_DailyTask = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(22, IsRequired = false, Name="AchievementMissions", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.AchievementMissionsFile AchievementMissions
		{
			get
			{
				return _AchievementMissions;
			}
			set
			{
				_AchievementMissions = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(23, IsRequired = false, Name="LevelChallenge", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LevelChallengeFile LevelChallenge
		{
			get
			{
				return _LevelChallenge;
			}
			set
			{
				_LevelChallenge = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(24, IsRequired = false, Name="LevelChapters", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LevelChaptersFile LevelChapters
		{
			get
			{
				return _LevelChapters;
			}
			set
			{
				_LevelChapters = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(25, IsRequired = false, Name="DailyRewards", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.DailyRewardsFile DailyRewards
		{
			get
			{
				return _DailyRewards;
			}
			set
			{
				_DailyRewards = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(26, IsRequired = false, Name="LevelTask", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LevelTaskFile LevelTask
		{
			get
			{
				return _LevelTask;
			}
			set
			{
				_LevelTask = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(27, IsRequired = false, Name="LevelsData", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LevelsDataFile LevelsData
		{
			get
			{
				return _LevelsData;
			}
			set
			{
				_LevelsData = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(28, IsRequired = false, Name="LevelChapterStar", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LevelChapterStarFile LevelChapterStar
		{
			get
			{
				return _LevelChapterStar;
			}
			set
			{
				_LevelChapterStar = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(29, IsRequired = false, Name="SpecialItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.SpecialItemsFile SpecialItems
		{
			get
			{
				return _SpecialItems;
			}
			set
			{
				_SpecialItems = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(30, IsRequired = false, Name="PickUpItems", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PickUpItemsFile PickUpItems
		{
			get
			{
				return _PickUpItems;
			}
			set
			{
				_PickUpItems = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(31, IsRequired = false, Name="PickUpItemLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PickUpItemLevelFile PickUpItemLevel
		{
			get
			{
				return _PickUpItemLevel;
			}
			set
			{
				_PickUpItemLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(32, IsRequired = false, Name="VIPMission", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.VIPMissionFile VIPMission
		{
			get
			{
				return _VIPMission;
			}
			set
			{
				_VIPMission = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(33, IsRequired = false, Name="GradeGroup", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.GradeGroupFile GradeGroup
		{
			get
			{
				return _GradeGroup;
			}
			set
			{
				_GradeGroup = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(34, IsRequired = false, Name="GroupReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.GroupRewardFile GroupReward
		{
			get
			{
				return _GroupReward;
			}
			set
			{
				_GroupReward = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(35, IsRequired = false, Name="GroupMission", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.GroupMissionFile GroupMission
		{
			get
			{
				return _GroupMission;
			}
			set
			{
				_GroupMission = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(36, IsRequired = false, Name="ActorSkillInfor", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ActorSkillInforFile ActorSkillInfor
		{
			get
			{
				return _ActorSkillInfor;
			}
			set
			{
				_ActorSkillInfor = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(37, IsRequired = false, Name="AbilitySkillInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.AbilitySkillInfoFile AbilitySkillInfo
		{
			get
			{
				return _AbilitySkillInfo;
			}
			set
			{
				_AbilitySkillInfo = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(38, IsRequired = false, Name="ActorSkillLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.ActorSkillLevelFile ActorSkillLevel
		{
			get
			{
				return _ActorSkillLevel;
			}
			set
			{
				_ActorSkillLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(39, IsRequired = false, Name="PetSkillLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.PetSkillLevelFile PetSkillLevel
		{
			get
			{
				return _PetSkillLevel;
			}
			set
			{
				_PetSkillLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(40, IsRequired = false, Name="Mecha", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.MechaFile Mecha
		{
			get
			{
				return _Mecha;
			}
			set
			{
				_Mecha = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(41, IsRequired = false, Name="MechaLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.MechaLevelFile MechaLevel
		{
			get
			{
				return _MechaLevel;
			}
			set
			{
				_MechaLevel = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(42, IsRequired = false, Name="MechaEvolve", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.MechaEvolveFile MechaEvolve
		{
			get
			{
				return _MechaEvolve;
			}
			set
			{
				_MechaEvolve = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(43, IsRequired = false, Name="MechaRunes", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.MechaRunesFile MechaRunes
		{
			get
			{
				return _MechaRunes;
			}
			set
			{
				_MechaRunes = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(44, IsRequired = false, Name="LoadingTips", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.LoadingTipsFile LoadingTips
		{
			get
			{
				return _LoadingTips;
			}
			set
			{
				_LoadingTips = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(45, IsRequired = false, Name="TutorialItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.TutorialItemFile TutorialItem
		{
			get
			{
				return _TutorialItem;
			}
			set
			{
				_TutorialItem = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(46, IsRequired = false, Name="TutorialMission", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.TutorialMissionFile TutorialMission
		{
			get
			{
				return _TutorialMission;
			}
			set
			{
				_TutorialMission = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(47, IsRequired = false, Name="FreeStarReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.FreeStarRewardFile FreeStarReward
		{
			get
			{
				return _FreeStarReward;
			}
			set
			{
				_FreeStarReward = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(48, IsRequired = false, Name="KPI", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.KPIFile KPI
		{
			get
			{
				return _KPI;
			}
			set
			{
				_KPI = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(49, IsRequired = false, Name="Attack", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.AttackFile Attack
		{
			get
			{
				return _Attack;
			}
			set
			{
				_Attack = value;
			}
		}
		
		/// <summary>
		/// Field 50 is the highest number used in this message, so a new section needs a fresh
		/// number. Protobuf numbers must stay at or below 536870911 and outside the reserved range
		/// 19000 to 19999.
		/// </summary>
		[global::ProtoBuf.ProtoMember(50, IsRequired = false, Name="GameDataDefault", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public gamedef.GameDataDefaultFile GameDataDefault
		{
			get
			{
				return _GameDataDefault;
			}
			set
			{
				_GameDataDefault = value;
			}
		}
		
		/// <summary>
		/// This is an explicit interface implementation, so it is reachable only through an
		/// IExtensible reference. The ref parameter lets Extensible.GetExtensionObject assign
		/// extensionObject itself. With createIfMissing true it creates the store on first use;
		/// with false it returns whatever is there, which may be null.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
	}
    
	/// <summary>
	/// One row of the tutorial item table. Instances arrive inside TutorialItemFile.Property, not
	/// as direct ClientConfig members.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TutorialItemDefine")]
	[global::System.Serializable]
	public class TutorialItemDefine : global::ProtoBuf.IExtensible
    {

		/// <summary>
		/// Unsigned, so IDs cover 0 to 4294967295. Zero doubles as the unset value because it
		/// equals the DefaultValue on the property.
		/// </summary>
		private uint _ID = default(uint);

		/// <summary>
		/// String fields start as the empty string rather than null. A row without this field
		/// therefore yields "" on read, and callers can test its length without a null check.
		/// </summary>
		private string _TutorialTrigger = "";

		private int _FontSize = default(int);

		private string _FontColor = "";

		private string _hintDesc = "";

		private string _Desc = "";

		private int _Space = default(int);

		private IExtension extensionObject;

		/// <summary>
		/// For a uint, TwosComplement means a plain varint: an ID of 300 takes two bytes, and an ID
		/// from 1 to 127 takes one.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(uint))]
		public uint ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}
		
		/// <summary>
		/// An empty string equals the DefaultValue, so it is omitted from output just as a zero ID
		/// is. On read, the initializer supplies "".
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="TutorialTrigger", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string TutorialTrigger
		{
			get
			{
				return _TutorialTrigger;
			}
			set
			{
				_TutorialTrigger = value;
			}
		}
		
		/// <summary>
		/// For signed ints, TwosComplement uses standard varint encoding, so a negative FontSize
		/// such as -1 costs ten bytes where ZigZag would take one. Switching formats changes the
		/// bytes, and existing data would no longer decode to the same values.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="FontSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int FontSize
		{
			get
			{
				return _FontSize;
			}
			set
			{
				_FontSize = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="FontColor", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string FontColor
		{
			get
			{
				return _FontColor;
			}
			set
			{
				_FontColor = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="hintDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string hintDesc
		{
			get
			{
				return _hintDesc;
			}
			set
			{
				_hintDesc = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Desc
		{
			get
			{
				return _Desc;
			}
			set
			{
				_Desc = value;
			}
		}
		
		/// <summary>
		/// Follows the same encoding and default rules as FontSize, so a Space of 0 is not written.
		/// </summary>
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="Space", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int Space
		{
			get
			{
				return _Space;
			}
			set
			{
				_Space = value;
			}
		}
		
		/// <summary>
		/// The same lazily created unknown-field store as in ClientConfig, kept per row, so each
		/// row's unrecognized fields survive a read-write round trip.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
	}
	
	/// <summary>
	/// A wrapper message whose only field is the repeated row list. ClientConfig.TutorialItem holds
	/// one of these.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TutorialItemFile")]
	[global::System.Serializable]
	public class TutorialItemFile : global::ProtoBuf.IExtensible
  {
	
		/// <summary>
		/// Readonly and created by the initializer, so Property is never null. Because there is no
		/// setter, protobuf-net adds each decoded row to this existing list. Merging more data into
		/// an instance that already holds rows therefore appends them, duplicates included, rather
		/// than replacing the list.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.TutorialItemDefine> _Property = new global::System.Collections.Generic.List<gamedef.TutorialItemDefine>();

		private IExtension extensionObject;

		/// <summary>
		/// A repeated field: each row is written as its own occurrence of field 1, in list order.
		/// An empty list writes nothing and reads back as an empty list, not null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.TutorialItemDefine> Property
		{
			// Returns the live list, so callers add, remove or reorder rows in place and the next
			// serialization reflects those changes.
			get
			{
				return _Property;
			}
		}

		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    
	/// <summary>
	/// One row of the tutorial mission table, carried in TutorialMissionFile.Property.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TutorialMissionDefine")]
	[global::System.Serializable]
	public class TutorialMissionDefine : global::ProtoBuf.IExtensible
    {

		/// <summary>
		/// Unlike TutorialItemDefine.ID, this is a signed int. Negative IDs are accepted, and under
		/// TwosComplement each one costs ten bytes on the wire.
		/// </summary>
		private int _ID = default(int);

		/// <summary>
		/// Defaults to "" and is omitted when empty, as with the other string fields.
		/// </summary>
		private string _Type = "";

		private int _TargetValue = default(int);

		private int _InitialValue = default(int);

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}
		
		/// <summary>
		/// TargetValue and InitialValue are independent numbers here. Nothing in this class checks
		/// one against the other or bounds either, so any int, including negatives, round-trips
		/// unchanged.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="TargetValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int TargetValue
		{
			get
			{
				return _TargetValue;
			}
			set
			{
				_TargetValue = value;
			}
		}
		
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="InitialValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int InitialValue
		{
			get
			{
				return _InitialValue;
			}
			set
			{
				_InitialValue = value;
			}
		}
		
		/// <summary>
		/// Provides the same per-row unknown-field store as TutorialItemDefine.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
	}
	
	/// <summary>
	/// The same wrapper shape as TutorialItemFile. ClientConfig.TutorialMission holds one of these.
	/// </summary>
	[global::ProtoBuf.ProtoContract(Name="TutorialMissionFile")]
	[global::System.Serializable]
	public class TutorialMissionFile : global::ProtoBuf.IExtensible
  {
	
		/// <summary>
		/// Follows the same rules as TutorialItemFile._Property: it is never null, and rows are
		/// appended to it during deserialization.
		/// </summary>
		private readonly global::System.Collections.Generic.List<gamedef.TutorialMissionDefine> _Property = new global::System.Collections.Generic.List<gamedef.TutorialMissionDefine>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name="Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<gamedef.TutorialMissionDefine> Property
		{
			get
			{
				return _Property;
			}
		}

		/// <summary>
		/// Gives the wrapper its own unknown-field store, separate from the stores of the rows it
		/// contains.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
  }
}
