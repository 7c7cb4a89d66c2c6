/*
 * Keeps per-level progress, such as star levels, counts, best score and free ads, as a
 * change-tracked message. Each setter marks its index, 0 to 6, and raises PropertyChanged.
 * Serialize sends a one-byte mask followed only by the values whose bits are set, each as an
 * Int32, in ascending bit order, and then clears the mask. Deserialize reads the mask and the
 * values in the same order and assigns them through the setters.
 */
using System;

using Gravity.DataBinding;
using Lidgren.Network;
using UnityEngine;
using DevTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Gravity.IxvoVia
{
	[MessageCodeGeneration(true, true)]
	public class LevelState : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public LevelState()
		{
		}
		private int levelID;
		public int LevelID
		{
			get
			{
				return levelID;
			}
			set
			{
				SetProperty(ref levelID, value, 0);
				// Indexes 0 to 6 pair with mask bits 1, 2, 4, 8, 16, 32 and 64. Seven properties
				// fit the byte mask, and an eighth would take bit 128, the last one a byte holds.
				NotifyPropertyChanged("LevelID");
			}
		}
		private LevelStarNumber bestStarLevel;
		public LevelStarNumber BestStarLevel
		{
			get
			{
				return bestStarLevel;
			}
			set
			{
				// BestStarLevel and LastStarLevel share the LevelStarNumber enum type but use
				// separate indexes, 1 and 2, so either can be sent without the other.
				SetProperty(ref bestStarLevel, value, 1);
				NotifyPropertyChanged("BestStarLevel");
			}
		}
		private LevelStarNumber lastStarLevel;
		public LevelStarNumber LastStarLevel
		{
			get
			{
				return lastStarLevel;
			}
			set
			{
				SetProperty(ref lastStarLevel, value, 2);
				NotifyPropertyChanged("LastStarLevel");
			}
		}
		private int challengeCount;
		public int ChallengeCount
		{
			get
			{
				return challengeCount;
			}
			set
			{
				SetProperty(ref challengeCount, value, 3);
				NotifyPropertyChanged("ChallengeCount");
			}
		}
		private int dailyResetCount;
		public int DailyResetCount
		{
			get
			{
				return dailyResetCount;
			}
			set
			{
				SetProperty(ref dailyResetCount, value, 4);
				NotifyPropertyChanged("DailyResetCount");
			}
		}
		private int bestScore;
		public int BestScore
		{
			get
			{
				return bestScore;
			}
			set
			{
				SetProperty(ref bestScore, value, 5);
				NotifyPropertyChanged("BestScore");
			}
		}
		private int freeAdCount;
		public int FreeAdCount
		{
			get
			{
				return freeAdCount;
			}
			set
			{
				SetProperty(ref freeAdCount, value, 6);
				NotifyPropertyChanged("FreeAdCount");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(LevelID);
			// Enum values are sent as Int32 and cast back to LevelStarNumber on read.
			if ((dirtyFlags & 2)!=0) buffer.Write((Int32)BestStarLevel);
			if ((dirtyFlags & 4)!=0) buffer.Write((Int32)LastStarLevel);
			if ((dirtyFlags & 8)!=0) buffer.Write(ChallengeCount);
			if ((dirtyFlags & 16)!=0) buffer.Write(DailyResetCount);
			if ((dirtyFlags & 32)!=0) buffer.Write(BestScore);
			if ((dirtyFlags & 64)!=0) buffer.Write(FreeAdCount);
			dirtyFlags = 0;
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) LevelID = buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) BestStarLevel = (LevelStarNumber)buffer.ReadInt32();
			if ((dirtyFlags & 4)!=0) LastStarLevel = (LevelStarNumber)buffer.ReadInt32();
			if ((dirtyFlags & 8)!=0) ChallengeCount = buffer.ReadInt32();
			if ((dirtyFlags & 16)!=0) DailyResetCount = buffer.ReadInt32();
			if ((dirtyFlags & 32)!=0) BestScore = buffer.ReadInt32();
			if ((dirtyFlags & 64)!=0) FreeAdCount = buffer.ReadInt32();
		}
		#region INotifyPropertyChanged
		public event Action<object, string> PropertyChanged;
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, propertyName);
			}
		}
		#endregion
	}
}
