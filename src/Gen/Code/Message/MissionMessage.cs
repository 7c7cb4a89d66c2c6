/*
 * Carries a mission's ID, current value and state as a change-tracked message. Setters mark
 * indexes 0 to 2, which pair with mask bits 1, 2 and 4, and raise PropertyChanged on every
 * assignment. Serialize sends a one-byte mask and the flagged Int32 values, and then clears the
 * mask. Deserialize reads them back in the same order through the setters, so listeners see each
 * received value.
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
	public class MissionMessage : MarkableObject, IMissionMessage, INotifyPropertyChanged, IMessage
	{
		public MissionMessage()
		{
		}
		private int missionID;
		public int MissionID
		{
			get
			{
				return missionID;
			}
			set
			{
				SetProperty(ref missionID, value, 0);
				NotifyPropertyChanged("MissionID");
			}
		}
		private int currentValue;
		public int CurrentValue
		{
			get
			{
				return currentValue;
			}
			set
			{
				// CurrentValue uses index 1 and mask bit 2; it can be sent alone, for example as
				// byte 2 followed by one Int32.
				SetProperty(ref currentValue, value, 1);
				NotifyPropertyChanged("CurrentValue");
			}
		}
		private MissionState state;
		public MissionState State
		{
			get
			{
				return state;
			}
			set
			{
				SetProperty(ref state, value, 2);
				NotifyPropertyChanged("State");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(MissionID);
			if ((dirtyFlags & 2)!=0) buffer.Write(CurrentValue);
			// The State enum is sent as an Int32 and cast back to MissionState on read.
			if ((dirtyFlags & 4)!=0) buffer.Write((Int32)this.State);
			dirtyFlags = 0;
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) MissionID = buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) CurrentValue = buffer.ReadInt32();
			if ((dirtyFlags & 4)!=0) this.State = (MissionState)buffer.ReadInt32();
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
