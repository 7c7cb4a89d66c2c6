/*
 * Keeps a sorted copy of a source list's items for a list widget, so the widget reads Count and
 * the indexer from the copy and never from the source. The constructor subscribes to the source's
 * CollectionChanged when the source offers it, then reads it. Every later source change, new Sort
 * value or Refresh call re-reads the whole source and raises a single Reset from this view. Detach
 * unsubscribes, and after that the copy only changes on an explicit Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding.GenericAdapter
{
    /// <summary>
    /// The view of any list (ObservableList&lt;T&gt; and other IEnumerable): a sorted copy of its items,
    /// refreshed when the source raises CollectionChanged or when Sort or Refresh is called.
    /// The sort is stable: equal items keep the source order.
    /// </summary>
    public class CollectionView : ICollectionView
    {
        private readonly IEnumerable source;
        private readonly List<object> items = new List<object>();
        private Comparison<object> sort;
        /// <summary>
        /// True only while OnSourceChanged is subscribed, so Detach unsubscribes only a handler
        /// that Attach added.
        /// </summary>
        private bool attached;

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public CollectionView(IEnumerable source)
        {
            this.source = source;
            Attach();
            Read();
        }

        public IEnumerable SourceCollection
        {
            get { return source; }
        }

        public Comparison<object> Sort
        {
            get { return sort; }
            set
            {
                sort = value;
                Refresh();
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object this[int index]
        {
            get { return items[index]; }
        }

        public void Refresh()
        {
            Read();
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null to invoke.
            Action<object, NotifyCollectionChangedEventArgs> handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>Stops following the source.</summary>
        public void Detach()
        {
            INotifyCollectionChanged notifier = source as INotifyCollectionChanged;
            if (attached && notifier != null)
            {
                notifier.CollectionChanged -= OnSourceChanged;
            }

            attached = false;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        private void Attach()
        {
            INotifyCollectionChanged notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += OnSourceChanged;
                attached = true;
            }
        }

        /// <summary>
        /// The details in args are ignored, because a full re-read covers every kind of change.
        /// </summary>
        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Refresh();
        }

        private void Read()
        {
            items.Clear();
            if (source == null)
            {
                return;
            }

            foreach (object item in source)
            {
                items.Add(item);
            }

            if (sort != null)
            {
                // Insertion order as the tie-break keeps the sort stable.
                List<KeyValuePair<int, object>> ordered = new List<KeyValuePair<int, object>>(items.Count);
                // The source position is stored next to each item because List.Sort is not stable
                // on its own. With [x(2), y(1), z(2)] sorted by number, the pairs (0,x), (1,y),
                // (2,z) come out as y, x, z, and x stays ahead of z because 0 < 2.
                for (int i = 0; i < items.Count; i++)
                {
                    ordered.Add(new KeyValuePair<int, object>(i, items[i]));
                }

                Comparison<object> comparison = sort;
                ordered.Sort((a, b) =>
                {
                    int result = comparison(a.Value, b.Value);
                    return result != 0 ? result : a.Key.CompareTo(b.Key);
                });

                for (int i = 0; i < ordered.Count; i++)
                {
                    items[i] = ordered[i].Value;
                }
            }
        }
    }
}
