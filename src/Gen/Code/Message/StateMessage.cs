/*
 * Aggregates the player's progress state: five scalar fields plus ten keyed collections of
 * chapter, level, mission, gacha-slot and ad-item messages. The scalars are change-tracked:
 * setters mark indexes 0 to 4 and raise PropertyChanged, and Serialize writes a one-byte mask and
 * then only the flagged values. After clearing the mask, Serialize always writes ten dictionary
 * deltas, each pairing an observable dictionary with its plain underscore counterpart. Deserialize
 * reads the mask, the flagged scalars and then the ten deltas, in exactly the order they were
 * written.
 */
using System;
using System.Collections.Generic;

using Gravity.DataBinding;
using Lidgren.Network;
using UnityEngine;
using DevTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Gravity.IxvoVia
{
	[MessageCodeGeneration(true, true)]
	public class StateMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public StateMessage()
		{
			// Every observable dictionary and its plain counterpart are created here. The
			// properties expose getters only, so the same instances are used for the object's
			// whole life.
			levelChapterStates = new ObservableDictionary<int, LevelChapterState>();
			levelStates = new ObservableDictionary<int, LevelState>();
			dailyMissions = new ObservableDictionary<int, MissionMessage>();
			achievementMissions = new ObservableDictionary<int, LevelMissionMessage>();
			vipMissions = new ObservableDictionary<int, MissionMessage>();
			starMissions = new ObservableDictionary<int, MissionMessage>();
			activityMissions = new ObservableDictionary<int, MissionMessage>();
			gachaboxSlotStates = new ObservableDictionary<int, GachaboxSlotState>();
			tutorialMissions = new ObservableDictionary<int, MissionMessage>();
			adItemStates = new ObservableDictionary<string, AdvertisementItemState>();
			_levelChapterStates = new Dictionary<int, LevelChapterState>();
			_levelStates = new Dictionary<int, LevelState>();
			_dailyMissions = new Dictionary<int, MissionMessage>();
			_achievementMissions = new Dictionary<int, LevelMissionMessage>();
			_vipMissions = new Dictionary<int, MissionMessage>();
			_starMissions = new Dictionary<int, MissionMessage>();
			_activityMissions = new Dictionary<int, MissionMessage>();
			_gachaboxSlotStates = new Dictionary<int, GachaboxSlotState>();
			_tutorialMissions = new Dictionary<int, MissionMessage>();
			_adItemStates = new Dictionary<string, AdvertisementItemState>();
		}
		private int unlockedLevelChapters;
		public int UnlockedLevelChapters
		{
			get
			{
				return unlockedLevelChapters;
			}
			set
			{
				// Indexes 0 to 4 pair with mask bits 1, 2, 4, 8 and 16, which leaves three spare
				// bits in the byte mask.
				SetProperty(ref unlockedLevelChapters, value, 0);
				NotifyPropertyChanged("UnlockedLevelChapters");
			}
		}
		private int unlockedLevels;
		public int UnlockedLevels
		{
			get
			{
				return unlockedLevels;
			}
			set
			{
				SetProperty(ref unlockedLevels, value, 1);
				NotifyPropertyChanged("UnlockedLevels");
			}
		}
		private bool enableQuickPay;
		public bool EnableQuickPay
		{
			get
			{
				return enableQuickPay;
			}
			set
			{
				SetProperty(ref enableQuickPay, value, 2);
				// EnableQuickPay is the only bool here. It is written with the bool overload and
				// must be read back with ReadBoolean at the same position.
				NotifyPropertyChanged("EnableQuickPay");
			}
		}
		private int endlessLevelGachaboxCount;
		public int EndlessLevelGachaboxCount
		{
			get
			{
				return endlessLevelGachaboxCount;
			}
			set
			{
				SetProperty(ref endlessLevelGachaboxCount, value, 3);
				NotifyPropertyChanged("EndlessLevelGachaboxCount");
			}
		}
		private int levelStarAmount;
		public int LevelStarAmount
		{
			get
			{
				return levelStarAmount;
			}
			set
			{
				SetProperty(ref levelStarAmount, value, 4);
				NotifyPropertyChanged("LevelStarAmount");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(UnlockedLevelChapters);
			if ((dirtyFlags & 2)!=0) buffer.Write(UnlockedLevels);
			if ((dirtyFlags & 4)!=0) buffer.Write(EnableQuickPay);
			if ((dirtyFlags & 8)!=0) buffer.Write(EndlessLevelGachaboxCount);
			if ((dirtyFlags & 16)!=0) buffer.Write(LevelStarAmount);
			// The mask is cleared before the dictionaries are written, because the dictionary
			// deltas do not depend on it and are written on every call.
			dirtyFlags = 0;
			// 写入只读属性
			buffer.WriteMessageDictionaryDelta(levelChapterStates, _levelChapterStates);
			buffer.WriteMessageDictionaryDelta(levelStates, _levelStates);
			buffer.WriteMessageDictionaryDelta(dailyMissions, _dailyMissions);
			buffer.WriteMessageDictionaryDelta(achievementMissions, _achievementMissions);
			buffer.WriteMessageDictionaryDelta(vipMissions, _vipMissions);
			buffer.WriteMessageDictionaryDelta(starMissions, _starMissions);
			buffer.WriteMessageDictionaryDelta(activityMissions, _activityMissions);
			buffer.WriteMessageDictionaryDelta(gachaboxSlotStates, _gachaboxSlotStates);
			buffer.WriteMessageDictionaryDelta(tutorialMissions, _tutorialMissions);
			buffer.WriteMessageDictionaryDelta(adItemStates, _adItemStates);
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) UnlockedLevelChapters = buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) UnlockedLevels = buffer.ReadInt32();
			if ((dirtyFlags & 4)!=0) EnableQuickPay = buffer.ReadBoolean();
			if ((dirtyFlags & 8)!=0) EndlessLevelGachaboxCount = buffer.ReadInt32();
			if ((dirtyFlags & 16)!=0) LevelStarAmount = buffer.ReadInt32();
			// 读取只读属性
			buffer.ReadMessageDictionaryDelta<int,LevelChapterState>(levelChapterStates);
			buffer.ReadMessageDictionaryDelta<int,LevelState>(levelStates);
			buffer.ReadMessageDictionaryDelta<int,MissionMessage>(dailyMissions);
			// The achievement dictionary holds LevelMissionMessage rather than MissionMessage, so
			// its type arguments differ from those of the neighbouring mission reads.
			buffer.ReadMessageDictionaryDelta<int,LevelMissionMessage>(achievementMissions);
			buffer.ReadMessageDictionaryDelta<int,MissionMessage>(vipMissions);
			buffer.ReadMessageDictionaryDelta<int,MissionMessage>(starMissions);
			buffer.ReadMessageDictionaryDelta<int,MissionMessage>(activityMissions);
			buffer.ReadMessageDictionaryDelta<int,GachaboxSlotState>(gachaboxSlotStates);
			buffer.ReadMessageDictionaryDelta<int,MissionMessage>(tutorialMissions);
			// The ad-item dictionary is the only one keyed by string, so its read uses string as
			// the key type.
			buffer.ReadMessageDictionaryDelta<string,AdvertisementItemState>(adItemStates);
		}
		#region INotifyPropertyChanged
		public event Action<object, string> PropertyChanged;
		/// <summary>
		/// Only the five scalar setters call this. Changes inside the ten dictionaries do not go
		/// through it.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, propertyName);
			}
		}
		#endregion
		private ObservableDictionary<int,LevelChapterState> levelChapterStates;
		public ObservableDictionary<int,LevelChapterState> LevelChapterStates
		{
			get
			{
				return levelChapterStates;
			}
		}
		private ObservableDictionary<int,LevelState> levelStates;
		public ObservableDictionary<int,LevelState> LevelStates
		{
			get
			{
				return levelStates;
			}
		}
		/// <summary>
		/// Daily, VIP, star, activity and tutorial missions all share the MissionMessage type, and
		/// only their position in the delta sequence tells them apart on the wire.
		/// </summary>
		private ObservableDictionary<int,MissionMessage> dailyMissions;
		public ObservableDictionary<int,MissionMessage> DailyMissions
		{
			get
			{
				return dailyMissions;
			}
		}
		/// <summary>
		/// Unlike the other mission dictionaries, this one holds LevelMissionMessage values.
		/// </summary>
		private ObservableDictionary<int,LevelMissionMessage> achievementMissions;
		public ObservableDictionary<int,LevelMissionMessage> AchievementMissions
		{
			get
			{
				return achievementMissions;
			}
		}
		private ObservableDictionary<int,MissionMessage> vipMissions;
		public ObservableDictionary<int,MissionMessage> VipMissions
		{
			get
			{
				return vipMissions;
			}
		}
		private ObservableDictionary<int,MissionMessage> starMissions;
		public ObservableDictionary<int,MissionMessage> StarMissions
		{
			get
			{
				return starMissions;
			}
		}
		private ObservableDictionary<int,MissionMessage> activityMissions;
		public ObservableDictionary<int,MissionMessage> ActivityMissions
		{
			get
			{
				return activityMissions;
			}
		}
		private ObservableDictionary<int,GachaboxSlotState> gachaboxSlotStates;
		public ObservableDictionary<int,GachaboxSlotState> GachaboxSlotStates
		{
			get
			{
				return gachaboxSlotStates;
			}
		}
		private ObservableDictionary<int,MissionMessage> tutorialMissions;
		public ObservableDictionary<int,MissionMessage> TutorialMissions
		{
			get
			{
				return tutorialMissions;
			}
		}
		/// <summary>
		/// This is the only string-keyed dictionary; its plain counterpart _adItemStates uses the
		/// same key type.
		/// </summary>
		private ObservableDictionary<string,AdvertisementItemState> adItemStates;
		public ObservableDictionary<string,AdvertisementItemState> AdItemStates
		{
			get
			{
				return adItemStates;
			}
		}
		/// <summary>
		/// Each underscore dictionary is passed only as the second argument to
		/// WriteMessageDictionaryDelta alongside its observable twin; Deserialize never reads or
		/// writes them.
		/// </summary>
		private Dictionary<int,LevelChapterState> _levelChapterStates;
		private Dictionary<int,LevelState> _levelStates;
		private Dictionary<int,MissionMessage> _dailyMissions;
		private Dictionary<int,LevelMissionMessage> _achievementMissions;
		private Dictionary<int,MissionMessage> _vipMissions;
		private Dictionary<int,MissionMessage> _starMissions;
		private Dictionary<int,MissionMessage> _activityMissions;
		private Dictionary<int,GachaboxSlotState> _gachaboxSlotStates;
		private Dictionary<int,MissionMessage> _tutorialMissions;
		private Dictionary<string,AdvertisementItemState> _adItemStates;
	}
}
