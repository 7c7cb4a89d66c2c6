/*
 * Mirrors a list as scene objects. Setting Source gets a collection view from
 * CollectionViewSource, subscribes to its changes and rebuilds the copies; Release unsubscribes
 * and hands the old view back before a new one is taken. Generate reuses copies by position: it
 * reactivates and rebinds the existing ones, instantiates missing ones from the template, and
 * destroys extras at the end, so the generated list matches the view's count. Each copy gets a
 * DataContext if it lacks one, and that DataContext's Source is set to the view item at the same
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding.UI
{
    /// <summary>
    /// Keeps one copy of an item template under a container for each item of a list, in the order of the
    /// list's collection view; each copy's DataContext has its item as Source.
    /// </summary>
    public class ItemContainerGenerator
    {
        private readonly Transform container;
        private readonly GameObject template;
        /// <summary>
        /// Copies are kept in view order, and after each Generate the copy at index i is bound to
        /// view[i].
        /// </summary>
        private readonly List<GameObject> generated = new List<GameObject>();
        private IEnumerable source;
        private ICollectionView view;

        public ItemContainerGenerator(Transform container, GameObject template)
        {
            this.container = container;
            this.template = template;

            // A template kept inside the container is not an item itself.
            if (template != null && container != null && template.transform.parent == container)
            {
                // The disabled template stays in the hierarchy as the object Instantiate copies,
                // but it is not shown.
                template.SetActive(false);
            }
        }

        public IList<GameObject> Generated
        {
            get { return generated; }
        }

        public IEnumerable Source
        {
            get { return source; }
            set
            {
                // Assigning the same list again does nothing, so the view is not released and
                // requested again.
                if (ReferenceEquals(source, value))
                {
                    return;
                }

                // Release uses the old source to return the old view, so it must run before source
                // is overwritten.
                Release();
                source = value;
                if (source != null)
                {
                    view = CollectionViewSource.Instance.GetView(source);
                    view.CollectionChanged += OnViewChanged;
                }

                Generate();
            }
        }

        /// <summary>Drops the list and the copies.</summary>
        public void Clear()
        {
            Release();
            source = null;
            // With source and view both null, Generate sees a count of 0 and destroys every copy.
            Generate();
        }

        private void Release()
        {
            if (view != null)
            {
                view.CollectionChanged -= OnViewChanged;
                // The view is returned by its source, which pairs with GetView(source) in the
                // setter.
                CollectionViewSource.Instance.ReleaseView(source);
                view = null;
            }
        }

        private void OnViewChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Generate();
        }

        private void Generate()
        {
            int count = view != null ? view.Count : 0;
            // Nothing can be created without a template or a container, so the count is forced to
            // 0 and any existing copies are removed.
            if (template == null || container == null)
            {
                count = 0;
            }

            for (int i = 0; i < count; i++)
            {
                GameObject item;
                if (i < generated.Count)
                {
                    item = generated[i];
                }
                else
                {
                    item = UnityEngine.Object.Instantiate(template, container);
                    // Copies are named by position: a template named Row gives Row0, Row1 and so
                    // on. A reused copy keeps its name.
                    item.name = template.name + i;
                    generated.Add(item);
                }

                // Instantiate copies the template's active state, which the constructor may have
                // turned off, so every copy is activated here.
                item.SetActive(true);
                DataContext dataContext = item.GetComponent<DataContext>();
                if (dataContext == null)
                {
                    dataContext = item.AddComponent<DataContext>();
                }

                // Every copy is rebound on every Generate, even when its index still holds the
                // same item, so after an insert or a sort each copy shows whatever the view now
                // holds at its index.
                dataContext.Source = view[i];
            }

            // Copies are removed from the end down, so RemoveAt never shifts an index still to be
            // visited. With 5 copies and a count of 3, indexes 4 and then 3 are removed.
            for (int i = generated.Count - 1; i >= count; i--)
            {
                GameObject item = generated[i];
                generated.RemoveAt(i);
                // A Unity object destroyed elsewhere compares equal to null, so such an entry is
                // only dropped from the list.
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item);
                }
            }
        }
    }
}
