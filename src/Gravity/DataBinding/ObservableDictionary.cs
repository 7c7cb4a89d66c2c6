/*
 * Wraps a Dictionary and raises CollectionChanged after each change made through this class, with
 * the items carried as key/value pairs. Each event passes -1 as its index, because a dictionary's
 * entries have no positions. Reads, lookups and enumeration go straight to the inner dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A dictionary that raises CollectionChanged on every change; the items in the event arguments
    /// are KeyValuePair&lt;TKey, TValue&gt; values.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> dictionary;

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public ObservableDictionary()
        {
            dictionary = new Dictionary<TKey, TValue>();
        }

        public ObservableDictionary(IDictionary<TKey, TValue> source)
        {
            // Copies the given entries, so later changes to the source dictionary are not seen
            // here.
            dictionary = new Dictionary<TKey, TValue>(source);
        }

        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set
            {
                TValue oldValue;
                // An existing key raises Replace, carrying the new pair as the new item and the
                // old pair as the old item, while a new key raises Add. Either way the event comes
                // after the store, so handlers read the new value.
                if (dictionary.TryGetValue(key, out oldValue))
                {
                    dictionary[key] = value;
                    OnCollectionChanged(NotifyCollectionChangedEventArgs.Replaced(
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, oldValue), -1));
                }
                else
                {
                    dictionary[key] = value;
                    OnCollectionChanged(NotifyCollectionChangedEventArgs.Added(new KeyValuePair<TKey, TValue>(key, value), -1));
                }
            }
        }

        public ICollection<TKey> Keys
        {
            get { return dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return dictionary.Values; }
        }

        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys
        {
            get { return dictionary.Keys; }
        }

        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values
        {
            get { return dictionary.Values; }
        }

        public int Count
        {
            get { return dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a key that is already there, so a duplicate raises no
            // event.
            dictionary.Add(key, value);
            OnCollectionChanged(NotifyCollectionChangedEventArgs.Added(new KeyValuePair<TKey, TValue>(key, value), -1));
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(TKey key)
        {
            TValue oldValue;
            // The old value is read first so that the Remove event can carry the full removed
            // pair.
            if (!dictionary.TryGetValue(key, out oldValue))
            {
                return false;
            }

            dictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedEventArgs.Removed(new KeyValuePair<TKey, TValue>(key, oldValue), -1));
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // A pair only matches when its value also equals the stored one, by the default
            // comparer. For example, Remove(("a", 2)) returns false and raises nothing when "a"
            // holds 1.
            if (!((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item))
            {
                return false;
            }

            return Remove(item.Key);
        }

        /// <summary>Empties the dictionary; the Reset carries the removed pairs in OldItems.</summary>
        public void Clear()
        {
            // The pairs are copied before clearing, so the Reset carries them in OldItems. An
            // empty dictionary still raises a Reset, with an empty OldItems.
            List<KeyValuePair<TKey, TValue>> removed = new List<KeyValuePair<TKey, TValue>>(dictionary);
            dictionary.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset, null, removed, -1, -1));
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returning the struct enumerator lets a foreach over the concrete type run without
        /// boxing; the interface versions below return the same enumerator boxed.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        /// <summary>
        /// Virtual, so a derived class can see or reshape each event before it is raised.
        /// </summary>
        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            Action<object, NotifyCollectionChangedEventArgs> handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
