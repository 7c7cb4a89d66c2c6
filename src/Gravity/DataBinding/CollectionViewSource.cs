using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gravity.DataBinding.GenericAdapter;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Hands out one collection view per source list. A list widget asks for the view with GetView and
    /// gives it back with ReleaseView; a view model that wants to order the list registers a callback
    /// with AddCallback and is called with (view, true) when the view exists (at once if it already does)
    /// and with (view, false) when it goes away or the callback is removed.
    /// </summary>
    public class CollectionViewSource
    {
        private static CollectionViewSource instance;

        public static CollectionViewSource Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CollectionViewSource();
                }

                return instance;
            }
        }

        private class Entry
        {
            public CollectionView View;
            public int ViewUsers;
            public readonly List<Action<ICollectionView, bool>> Callbacks = new List<Action<ICollectionView, bool>>();
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        private readonly Dictionary<object, Entry> entries = new Dictionary<object, Entry>(new ReferenceComparer());

        public void AddCallback(IEnumerable source, Action<ICollectionView, bool> callback)
        {
            if (source == null || callback == null)
            {
                return;
            }

            Entry entry = GetEntry(source);
            entry.Callbacks.Add(callback);
            if (entry.View != null)
            {
                callback(entry.View, true);
            }
        }

        public void RemoveCallback(IEnumerable source, Action<ICollectionView, bool> callback)
        {
            Entry entry;
            if (source == null || callback == null || !entries.TryGetValue(source, out entry))
            {
                return;
            }

            if (entry.Callbacks.Remove(callback) && entry.View != null)
            {
                callback(entry.View, false);
            }

            Forget(source, entry);
        }

        /// <summary>The view of source, made (and announced to the callbacks) on first use.</summary>
        public ICollectionView GetView(IEnumerable source)
        {
            if (source == null)
            {
                return null;
            }

            Entry entry = GetEntry(source);
            entry.ViewUsers++;
            if (entry.View == null)
            {
                entry.View = new CollectionView(source);
                foreach (Action<ICollectionView, bool> callback in entry.Callbacks.ToArray())
                {
                    callback(entry.View, true);
                }
            }

            return entry.View;
        }

        /// <summary>Gives back a view got with GetView; the last user's release ends the view.</summary>
        public void ReleaseView(IEnumerable source)
        {
            Entry entry;
            if (source == null || !entries.TryGetValue(source, out entry) || entry.View == null)
            {
                return;
            }

            entry.ViewUsers--;
            if (entry.ViewUsers > 0)
            {
                return;
            }

            CollectionView view = entry.View;
            entry.View = null;
            entry.ViewUsers = 0;
            view.Detach();
            foreach (Action<ICollectionView, bool> callback in entry.Callbacks.ToArray())
            {
                callback(view, false);
            }

            Forget(source, entry);
        }

        private Entry GetEntry(object source)
        {
            Entry entry;
            if (!entries.TryGetValue(source, out entry))
            {
                entry = new Entry();
                entries.Add(source, entry);
            }

            return entry;
        }

        private void Forget(object source, Entry entry)
        {
            if (entry.View == null && entry.Callbacks.Count == 0)
            {
                entries.Remove(source);
            }
        }
    }
}
