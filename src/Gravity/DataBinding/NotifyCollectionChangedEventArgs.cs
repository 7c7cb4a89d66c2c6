/*
 * Defines the change kinds and the event arguments raised by ObservableList and
 * ObservableDictionary, which CollectionView answers with a full re-read.
 */
using System;
using System.Collections;

namespace Gravity.DataBinding
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset,
    }

    /// <summary>
    /// What changed in an observable collection. For a dictionary the items are KeyValuePair values.
    /// A Reset raised by Clear carries the removed items in OldItems.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// One shared empty array fills any missing item list, so NewItems and OldItems are never
        /// null.
        /// </summary>
        private static readonly IList emptyItems = new object[0];

        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }
        public IList OldItems { get; private set; }
        public int NewStartingIndex { get; private set; }
        public int OldStartingIndex { get; private set; }

        /// <summary>
        /// Both indices are -1 here, meaning no position; Refresh and the Sort methods raise this
        /// form.
        /// </summary>
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
            : this(action, null, null, -1, -1)
        {
        }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems, IList oldItems, int newStartingIndex, int oldStartingIndex)
        {
            Action = action;
            NewItems = newItems ?? emptyItems;
            OldItems = oldItems ?? emptyItems;
            NewStartingIndex = newStartingIndex;
            OldStartingIndex = oldStartingIndex;
        }

        public static NotifyCollectionChangedEventArgs Added(object item, int index)
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new object[] { item }, null, index, -1);
        }

        public static NotifyCollectionChangedEventArgs Removed(object item, int index)
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, null, new object[] { item }, -1, index);
        }

        /// <summary>
        /// One index serves as both the new and the old position, because a replace swaps the item
        /// in place.
        /// </summary>
        public static NotifyCollectionChangedEventArgs Replaced(object newItem, object oldItem, int index)
        {
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new object[] { newItem }, new object[] { oldItem }, index, index);
        }
    }
}
