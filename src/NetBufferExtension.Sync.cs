/*
 * Private helpers of NetBufferExtension. Each one works out what changed between the contents last
 * sent and the current contents of a collection, a dictionary or a dictionary of messages. The
 * changes go into the add and remove outputs the caller supplies, plus a modified output for
 * messages. Each helper also rewrites the old container to match the new contents, so a second
 * call before sending finds no changes and the first result is lost.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Gravity {
	public static partial class NetBufferExtension {
		// 同步集合：比较新集合与上次发送的旧集合，得出增删，并把旧集合更新为新集合。
		// clone: 旧集合保存元素副本（可变对象在原处修改后也能比较出变化）。
		private static void SyncCollection<T>(ICollection<T> newCollection,ICollection<T> oldCollection,bool clone,ICollection<T> add,ICollection<T> remove) {
			var comparer = EqualityComparer<T>.Default;
			var current = new List<T>();
			if (newCollection != null) {
				current.AddRange(newCollection);
			}

			var kept = new List<T>();
			foreach (var old in oldCollection) {
				// Each old element uses up at most one equal element of current, so duplicates are
				// counted. For example, old [a, a] and new [a] gives one a in remove.
				var index = current.FindIndex(item => comparer.Equals(item,old));
				if (index < 0) {
					remove.Add(old);
				}
				else {
					kept.Add(old);
					current.RemoveAt(index);
				}
			}
			// Whatever is left in current had no match among the old elements, so it is reported
			// as added.
			foreach (var item in current) {
				add.Add(item);
			}

			oldCollection.Clear();
			foreach (var item in kept) {
				oldCollection.Add(item);
			}
			foreach (var item in current) {
				// Kept elements stay as the stored old copy; only added ones are cloned.
				oldCollection.Add(clone ? Clone(item) : item);
			}
		}

		// 同步字典：删除的键进 remove；新增的键进 add；值有变化的键同时进 remove 和 add（接收方先删后加）。
		private static void SyncDictionary<K,V>(IDictionary<K,V> newDictionary,IDictionary<K,V> oldDictionary,bool clone,IDictionary<K,V> add,ICollection<K> remove) {
			var comparer = EqualityComparer<V>.Default;
			var removedKeys = new List<K>();
			foreach (var kv in oldDictionary) {
				// A null new dictionary counts as empty: every old key is removed, and the method
				// returns right after.
				if (newDictionary == null || !newDictionary.ContainsKey(kv.Key)) {
					removedKeys.Add(kv.Key);
				}
			}
			foreach (var key in removedKeys) {
				remove.Add(key);
				oldDictionary.Remove(key);
			}
			if (newDictionary == null) {
				return;
			}

			foreach (var kv in newDictionary) {
				V old;
				if (oldDictionary.TryGetValue(kv.Key,out old)) {
					if (comparer.Equals(old,kv.Value)) {
						continue;
					}
					// A changed value is sent as a remove plus an add. For example, old {k:1} and
					// new {k:2} gives remove [k] and add {k:2}.
					remove.Add(kv.Key);
				}
				add.Add(kv.Key,kv.Value);
			}
			// Looping over add rather than newDictionary means only new or changed entries are
			// written back into the old dictionary.
			foreach (var kv in add) {
				oldDictionary[kv.Key] = clone ? Clone(kv.Value) : kv.Value;
			}
		}

		// 同步消息字典：删除的键进 remove；新增（或换了实例）的进 add（换了实例的同时进 remove）；
		// 仍是同一实例且有脏标识的进 modified。旧字典记录上次发送时的键与实例。
		private static void SyncMessageDictionary<K,V>(IDictionary<K,V> newDictionary,IDictionary<K,V> oldKeyCollection,IDictionary<K,V> add,ICollection<K> remove,IDictionary<K,V> modified)
			where V : IMessage, IMarkable
			{
			var removedKeys = new List<K>();
			foreach (var kv in oldKeyCollection) {
				if (!newDictionary.ContainsKey(kv.Key)) {
					removedKeys.Add(kv.Key);
				}
			}
			foreach (var key in removedKeys) {
				remove.Add(key);
				oldKeyCollection.Remove(key);
			}

			foreach (var kv in newDictionary) {
				V old;
				if (oldKeyCollection.TryGetValue(kv.Key,out old)) {
					// For the same instance, changes are tracked by its dirty flags, not by
					// comparing contents. A different instance is sent whole, even if it is equal.
					if (ReferenceEquals(old,kv.Value)) {
						if (kv.Value != null && kv.Value.IsDirty) {
							modified.Add(kv.Key,kv.Value);
						}
						continue;
					}
					remove.Add(kv.Key);
				}
				add.Add(kv.Key,kv.Value);
			}
			foreach (var kv in add) {
				oldKeyCollection[kv.Key] = kv.Value;
			}
		}

		private static T Clone<T>(T item) {
			// Value types and strings cannot change in place, so they are returned as they are.
			// Other objects are copied by a JSON round trip through their runtime type, which
			// copies only what Newtonsoft.Json serializes.
			if (item == null || typeof(T).IsValueType || item is string) {
				return item;
			}
			var json = JsonConvert.SerializeObject(item);
			return (T)JsonConvert.DeserializeObject(json,item.GetType());
		}
	}
}
