/*
 * Holds two int-keyed dictionaries, friends and friend notifications, for network sync. Each
 * observable dictionary is paired with a plain dictionary of the same types. Serialize zeroes
 * dirtyFlags, writes no mask, and emits a dictionary delta for each pair in a fixed order.
 * Deserialize reads the two deltas back into the observable dictionaries in that same order.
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
	public class SocialMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public SocialMessage()
		{
			friends = new ObservableDictionary<int, Friend>();
			friendNotifications = new ObservableDictionary<int, FriendNotification>();
			_friends = new Dictionary<int, Friend>();
			_friendNotifications = new Dictionary<int, FriendNotification>();
		}
		public void Serialize(NetBuffer buffer)
		{
			dirtyFlags = 0;
			// 序列化集合
			buffer.WriteMessageDictionaryDelta(friends, _friends);
			// The friends delta must come before the notifications delta because Deserialize reads
			// them in that sequence.
			buffer.WriteMessageDictionaryDelta(friendNotifications, _friendNotifications);
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化集合
			buffer.ReadMessageDictionaryDelta<int,Friend>(friends);
			buffer.ReadMessageDictionaryDelta<int,FriendNotification>(friendNotifications);
		}
		#region INotifyPropertyChanged
		public event Action<object, string> PropertyChanged;
		/// <summary>
		/// This class has no setters, so nothing in it raises this event; dictionary changes are
		/// not announced through it.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, propertyName);
			}
		}
		#endregion
		private ObservableDictionary<int,Friend> friends;
		public ObservableDictionary<int,Friend> Friends
		{
			get
			{
				return friends;
			}
		}
		private ObservableDictionary<int,FriendNotification> friendNotifications;
		public ObservableDictionary<int,FriendNotification> FriendNotifications
		{
			get
			{
				return friendNotifications;
			}
		}
		/// <summary>
		/// These plain dictionaries appear only as second arguments to WriteMessageDictionaryDelta;
		/// Deserialize does not touch them.
		/// </summary>
		private Dictionary<int,Friend> _friends;
		private Dictionary<int,FriendNotification> _friendNotifications;
	}
}
