/*
 * Holds ladder group, ladder score and player level as a change-tracked message. Setters mark a
 * property index and notify listeners. Serialize emits a one-byte mask, then only the marked
 * values in ascending bit order, and then clears the mask. Deserialize reads them back through the
 * setters in that same order.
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
	public class GameStateMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public GameStateMessage()
		{
		}
		private LadderTournamentGroup ladderGroup;
		public LadderTournamentGroup LadderGroup
		{
			get
			{
				return ladderGroup;
			}
			set
			{
				// LadderGroup is an enum and crosses the wire as an Int32, so it is cast to Int32
				// in Serialize and cast back in Deserialize.
				SetProperty(ref ladderGroup, value, 0);
				NotifyPropertyChanged("LadderGroup");
			}
		}
		private long ladderScore;
		public long LadderScore
		{
			get
			{
				return ladderScore;
			}
			set
			{
				// Index 1 pairs with mask bit 2.
				SetProperty(ref ladderScore, value, 1);
				NotifyPropertyChanged("LadderScore");
			}
		}
		private int playerLevel;
		public int PlayerLevel
		{
			get
			{
				return playerLevel;
			}
			set
			{
				SetProperty(ref playerLevel, value, 2);
				NotifyPropertyChanged("PlayerLevel");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write((Int32)LadderGroup);
			// LadderScore is a long and takes 8 bytes. For example, if only this field changed,
			// the payload is mask byte 2 followed by one Int64, 9 bytes in all.
			if ((dirtyFlags & 2)!=0) buffer.Write(LadderScore);
			if ((dirtyFlags & 4)!=0) buffer.Write(PlayerLevel);
			dirtyFlags = 0;
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) LadderGroup = (LadderTournamentGroup)buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) LadderScore = buffer.ReadInt64();
			if ((dirtyFlags & 4)!=0) PlayerLevel = buffer.ReadInt32();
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
