/*
 * Wraps a List and raises CollectionChanged after each change made through this class. Each event
 * carries the changed items and, where there is one, their position. Single-item changes go
 * through the Added, Removed and Replaced helpers. Bulk changes build the arguments directly, and
 * the sorts and Clear raise Reset. The non-generic IList members cast to T and forward to the
 * typed members, so they raise the same events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A list that raises CollectionChanged on every change, so that list widgets and view models follow it.
    /// </summary>
    public class ObservableList<T> : IList<T>, IList, IReadOnlyList<T>, INotifyCollectionChanged
    {
        private readonly List<T> items;

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public ObservableList()
        {
            items = new List<T>();
        }

        public ObservableList(IEnumerable<T> collection)
        {
            items = new List<T>(collection);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                // The old item is kept so that the Replace event can report both items at the same
                // index.
                T oldItem = items[index];
                items[index] = value;
                OnCollectionChanged(NotifyCollectionChangedEventArgs.Replaced(value, oldItem, index));
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            // The new item's index is Count - 1 once it is in, so an Add to a list of 3 reports
            // index 3.
            OnCollectionChanged(NotifyCollectionChangedEventArgs.Added(item, items.Count - 1));
        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                return;
            }

            int start = items.Count;
            // The input is copied first, so a lazy sequence is enumerated only once and the event
            // holds a fixed snapshot. An empty input changes nothing and raises no event. With 3
            // items and 2 added, start is 3, and the new items sit at 3 and 4.
            List<T> added = new List<T>(collection);
            if (added.Count == 0)
            {
                return;
            }

            items.AddRange(added);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, null, start, -1));
        }

        public void Insert(int index, T item)
        {
            // List.Insert throws on an index outside 0..Count before any event is raised.
            items.Insert(index, item);
            OnCollectionChanged(NotifyCollectionChangedEventArgs.Added(item, index));
        }

        public bool Remove(T item)
        {
            // Only the first equal item is removed, found by IndexOf with the default equality.
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = items[index];
            items.RemoveAt(index);
            OnCollectionChanged(NotifyCollectionChangedEventArgs.Removed(item, index));
        }

        public int RemoveAll(Predicate<T> match)
        {
            // The matches are gathered first so that the event can carry them, which means match
            // runs twice for each item. The event's index is -1 because the removed items may not
            // be next to each other.
            List<T> removed = items.FindAll(match);
            if (removed.Count == 0)
            {
                return 0;
            }

            items.RemoveAll(match);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, removed, -1, -1));
            return removed.Count;
        }

        public void Move(int oldIndex, int newIndex)
        {
            T item = items[oldIndex];
            // newIndex counts in the list after the removal. With [A, B, C], Move(0, 2) removes A
            // to get [B, C] and then inserts at 2, giving [B, C, A]. One array serves as both
            // NewItems and OldItems.
            items.RemoveAt(oldIndex);
            items.Insert(newIndex, item);
            object[] moved = new object[] { item };
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, moved, moved, newIndex, oldIndex));
        }

        /// <summary>Empties the list; the Reset carries the removed items in OldItems.</summary>
        public void Clear()
        {
            // The items are copied before clearing so that the Reset carries them in OldItems.
            List<T> removed = new List<T>(items);
            items.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset, null, removed, -1, 0));
        }

        public void Sort()
        {
            // Each sort reorders every item at once, so it raises a bare Reset rather than one
            // Move per item.
            items.Sort();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Sort(Comparison<T> comparison)
        {
            items.Sort(comparison);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Sort(IComparer<T> comparer)
        {
            items.Sort(comparer);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public T Find(Predicate<T> match)
        {
            return items.Find(match);
        }

        public int FindIndex(Predicate<T> match)
        {
            return items.FindIndex(match);
        }

        public bool Exists(Predicate<T> match)
        {
            return items.Exists(match);
        }

        public void ForEach(Action<T> action)
        {
            items.ForEach(action);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            Action<object, NotifyCollectionChangedEventArgs> handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            // A value that is not a T throws at the cast, and no event is raised.
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            // Add has just appended the item, so Count - 1 is the index it was placed at.
            return items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return value is T && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return value is T ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            // A value of another type is ignored without an error, unlike the typed Insert and the
            // indexer.
            if (value is T)
            {
                Remove((T)value);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        #endregion
    }
}
