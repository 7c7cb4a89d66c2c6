/*
 * Wraps an int-keyed inbox of mail messages for the network. Serialize zeroes dirtyFlags and
 * writes no mask, only the result of WriteMessageDictionaryDelta over inbox paired with _inbox.
 * Deserialize passes that stream to ReadMessageDictionaryDelta into inbox.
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
	public class MailboxMessage : MarkableObject, INotifyPropertyChanged, IMessage
	{
		public MailboxMessage()
		{
			inbox = new ObservableDictionary<int, MailMessage>();
			_inbox = new Dictionary<int, MailMessage>();
		}
		public void Serialize(NetBuffer buffer)
		{
			dirtyFlags = 0;
			// 序列化集合
			buffer.WriteMessageDictionaryDelta(inbox, _inbox);
		}
		public void Deserialize(NetBuffer buffer)
		{
			// 反序列化集合
			buffer.ReadMessageDictionaryDelta<int,MailMessage>(inbox);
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
		private ObservableDictionary<int,MailMessage> inbox;
		/// <summary>
		/// The property has a getter only, so callers change entries in place and cannot swap out
		/// the dictionary.
		/// </summary>
		public ObservableDictionary<int,MailMessage> Inbox
		{
			get
			{
				return inbox;
			}
		}
		private Dictionary<int,MailMessage> _inbox;
	}
}
