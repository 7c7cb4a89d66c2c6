/*
 * Carries three account strings as a change-tracked network message. Each setter records its
 * change through SetProperty under a fixed index and then raises PropertyChanged. Serialize writes
 * a one-byte mask, then only the strings whose bits are set, and then zeroes dirtyFlags.
 * Deserialize reads the mask and assigns the listed strings through the setters, so listeners on
 * the receiving side are notified too.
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
	public class AccountMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public AccountMessage()
		{
		}
		private string userID;
		public string UserID
		{
			get
			{
				return userID;
			}
			set
			{
				// Index 0 here pairs with mask bit 1 in Serialize and Deserialize; Username and
				// Icon use indexes 1 and 2, which pair with bits 2 and 4.
				SetProperty(ref userID, value, 0);
				NotifyPropertyChanged("UserID");
			}
		}
		private string username;
		public string Username
		{
			get
			{
				return username;
			}
			set
			{
				SetProperty(ref username, value, 1);
				NotifyPropertyChanged("Username");
			}
		}
		private string icon;
		public string Icon
		{
			get
			{
				return icon;
			}
			set
			{
				SetProperty(ref icon, value, 2);
				NotifyPropertyChanged("Icon");
			}
		}
		public void Serialize(NetBuffer buffer)
		{
			// 序列化脏标识集合
			buffer.Write((byte)dirtyFlags);
			// 序列化变更的属性
			if ((dirtyFlags & 1)!=0) buffer.Write(UserID);
			if ((dirtyFlags & 2)!=0) buffer.Write(Username);
			if ((dirtyFlags & 4)!=0) buffer.Write(Icon);
			dirtyFlags = 0;
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化脏标识集合
			int dirtyFlags = buffer.ReadByte();
			// 反序列化变更的属性
			if ((dirtyFlags & 1)!=0) UserID = buffer.ReadString();
			if ((dirtyFlags & 2)!=0) Username = buffer.ReadString();
			if ((dirtyFlags & 4)!=0) Icon = buffer.ReadString();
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
