/*
 * Describes one mail item as a change-tracked message with nine scalar properties and a reward
 * list. Setters mark indexes 0 to 8 and raise PropertyChanged. Serialize writes a 16-bit mask,
 * then only the flagged values in bit order, then clears the mask, and then always writes the
 * whole rewards collection. Deserialize mirrors that layout: it reads the mask, assigns the
 * flagged values through the setters, and then fills rewards.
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
	public class MailMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public MailMessage()
		{
			// The rewards list is created here, so both Serialize and Deserialize have a list to
			// work on from construction.
			rewards = new List<Reward>();
		}
		private int mailID;
		public int MailID
		{
			get
			{
				return mailID;
			}
			set
			{
				SetProperty(ref mailID, value, 0);
				NotifyPropertyChanged("MailID");
			}
		}
		private MailState state;
		public MailState State
		{
			get
			{
				return state;
			}
			set
			{
				SetProperty(ref state, value, 1);
				NotifyPropertyChanged("State");
			}
		}
		private MailType type;
		public MailType Type
		{
			get
			{
				return type;
			}
			set
			{
				SetProperty(ref type, value, 2);
				NotifyPropertyChanged("Type");
			}
		}
		private MailExpireType expireType;
		public MailExpireType ExpireType
		{
			get
			{
				return expireType;
			}
			set
			{
				SetProperty(ref expireType, value, 3);
				NotifyPropertyChanged("ExpireType");
			}
		}
		private MailContentType contentType;
		public MailContentType ContentType
		{
			get
			{
				return contentType;
			}
			set
			{
				SetProperty(ref contentType, value, 4);
				NotifyPropertyChanged("ContentType");
			}
		}
		private string title;
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				SetProperty(ref title, value, 5);
				NotifyPropertyChanged("Title");
			}
		}
		private string content;
		public string Content
		{
			get
			{
				return content;
			}
			set
			{
				SetProperty(ref content, value, 6);
				NotifyPropertyChanged("Content");
			}
		}
		private System.DateTime sendDate;
		public System.DateTime SendDate
		{
			get
			{
				return sendDate;
			}
			set
			{
				SetProperty(ref sendDate, value, 7);
				NotifyPropertyChanged("SendDate");
			}
		}
		private System.DateTime expireDate;
		public System.DateTime ExpireDate
		{
			get
			{
				return expireDate;
			}
			set
			{
				// Index 8 pairs with bit 256, which is beyond a byte. This is why the mask below
				// is written as a short rather than a byte.
				SetProperty(ref expireDate, value, 8);
				NotifyPropertyChanged("ExpireDate");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((short)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(MailID);
			// Enum properties go over the wire as their Int32 values.
			if ((dirtyFlags & 2)!=0) buffer.Write((Int32)this.State);
			if ((dirtyFlags & 4)!=0) buffer.Write((Int32)Type);
			if ((dirtyFlags & 8)!=0) buffer.Write((Int32)ExpireType);
			if ((dirtyFlags & 16)!=0) buffer.Write((Int32)ContentType);
			if ((dirtyFlags & 32)!=0) buffer.Write(Title);
			if ((dirtyFlags & 64)!=0) buffer.Write(Content);
			// The two DateTime values are written with the buffer's DateTime overload and read
			// back with ReadDateTime in the same order.
			if ((dirtyFlags & 128)!=0) buffer.Write(SendDate);
			if ((dirtyFlags & 256)!=0) buffer.Write(ExpireDate);
			dirtyFlags = 0;
			// 写入只读属性
			buffer.WriteCollection(rewards);
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadInt16();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) MailID = buffer.ReadInt32();
			if ((dirtyFlags & 2)!=0) this.State = (MailState)buffer.ReadInt32();
			if ((dirtyFlags & 4)!=0) Type = (MailType)buffer.ReadInt32();
			if ((dirtyFlags & 8)!=0) ExpireType = (MailExpireType)buffer.ReadInt32();
			if ((dirtyFlags & 16)!=0) ContentType = (MailContentType)buffer.ReadInt32();
			if ((dirtyFlags & 32)!=0) Title = buffer.ReadString();
			if ((dirtyFlags & 64)!=0) Content = buffer.ReadString();
			if ((dirtyFlags & 128)!=0) SendDate = buffer.ReadDateTime();
			if ((dirtyFlags & 256)!=0) ExpireDate = buffer.ReadDateTime();
			// 读取只读属性
			buffer.ReadCollection(rewards);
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
		/// <summary>
		/// The Rewards setter bypasses SetProperty and NotifyPropertyChanged, so replacing the list
		/// sets no mask bit and raises no event. The list still reaches the wire because Serialize
		/// writes it every time.
		/// </summary>
		[MessageSerializable]
		private List<Reward> rewards;
		public List<Reward> Rewards
		{
			get
			{
				return rewards;
			}
			set
			{
				rewards = value;
			}
		}
	}
}
