/*
 * Tracks one level chapter's ID, star count and reward-claim state as a change-tracked message.
 * Each setter passes an index of 0 to 2 to SetProperty, and that index matches mask bits 1, 2 and
 * 4. Serialize writes the mask as one byte, then the flagged values as Int32, and then resets the
 * mask. Deserialize reads the same layout and assigns the values through the setters, which raise
 * PropertyChanged.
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
	public class LevelChapterState : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public LevelChapterState()
		{
		}
		private int levelChapterID;
		public int LevelChapterID
		{
			get
			{
				return levelChapterID;
			}
			set
			{
				SetProperty(ref levelChapterID, value, 0);
				NotifyPropertyChanged("LevelChapterID");
			}
		}
		private int levelChapterStarNumber;
		public int LevelChapterStarNumber
		{
			get
			{
				return levelChapterStarNumber;
			}
			set
			{
				SetProperty(ref levelChapterStarNumber, value, 1);
				NotifyPropertyChanged("LevelChapterStarNumber");
			}
		}
		private ClaimLevelChapterRewardFlag claimState;
		public ClaimLevelChapterRewardFlag ClaimState
		{
			get
			{
				return claimState;
			}
			set
			{
				// ClaimState is an enum, so it is written as its Int32 value and cast back with
				// the same enum type on read.
				SetProperty(ref claimState, value, 2);
				NotifyPropertyChanged("ClaimState");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(LevelChapterID);
			if ((dirtyFlags & 2)!=0) buffer.Write(LevelChapterStarNumber);
			if ((dirtyFlags & 4)!=0) buffer.Write((Int32)ClaimState);
			// Because the mask is cleared here, a second Serialize call with no assignments in
			// between sends only a zero byte.
			dirtyFlags = 0;
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) LevelChapterID = buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) LevelChapterStarNumber = buffer.ReadInt32();
			if ((dirtyFlags & 4)!=0) ClaimState = (ClaimLevelChapterRewardFlag)buffer.ReadInt32();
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
