/*
 * Connects a PageViewer to data-context sources. The viewer's CurrentIndex is always bound;
 * DefaultIndex is bound when its path is set, and an optional UnityEvent<bool> source turns pages.
 * A change in the viewer pushes CurrentIndex back to its source, and true or false from the event
 * moves to the next or previous page. Bindings are registered in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Gravity.DataBinding
{
    public class PageViewerBinder : MonoBehaviour
    {
        /// <summary>
        /// Always bound to CurrentIndex; the other two paths are optional and skipped when empty.
        /// </summary>
        public string sourcePath;
        public string defaultSourcePath;
        public string SwitchBoolSourcePath;

        private PageViewer target;
        private List<IBinding> bindings;
        private Binding currentIndexBinding;
        private IDataContext dataContext;

        private UnityEvent<bool> triggerEvent;

        /// <summary>
        /// Moves the page listener from the old event to the new one, so only the latest bound
        /// event turns pages; null just detaches.
        /// </summary>
        public UnityEvent<bool> TriggerEvent
        {
            set
            {
                if (triggerEvent != null)
                {
                    triggerEvent.RemoveListener(SwitchPageHandler);
                }

                if (value != null)
                {
                    value.AddListener(SwitchPageHandler);
                }

                triggerEvent = value;
            }
        }

        void Start()
        {
            CreateBinding();

            dataContext = BindingUtility.FindDataContext(transform);

            if (dataContext == null)
            {
                Debug.LogError("Failed to find DataContext");
                return;
            }

            dataContext.AddBinding(bindings);
        }

        void OnDestroy()
        {
            // Removes the viewer listener added in CreateBinding.
            if (target != null)
            {
                target.onValueChange.RemoveListener(ValueChange);
            }

            if (dataContext != null)
            {
                dataContext.RemoveBinding(bindings);
            }
        }

        private void CreateBinding()
        {
            // Requires a PageViewer on the same GameObject; the listener is added before the
            // bindings exist.
            target = GetComponent<PageViewer>();
            target.onValueChange.AddListener(ValueChange);

            bindings = new List<IBinding>();
            currentIndexBinding = new Binding(sourcePath, target, "CurrentIndex");
            bindings.Add(currentIndexBinding);

            if (!string.IsNullOrEmpty(SwitchBoolSourcePath))
            {
                bindings.Add(new Binding(SwitchBoolSourcePath, this, "TriggerEvent"));
            }

            if (!string.IsNullOrEmpty(defaultSourcePath))
            {
                bindings.Add(new Binding(defaultSourcePath, target, "DefaultIndex"));
            }
        }

        private void ValueChange()
        {
            // Pushes the viewer's current index back into the data source.
            currentIndexBinding.UpdateSource();
        }

        /// <summary>
        /// True moves to the next page and false to the previous one; nothing happens if the viewer
        /// is missing.
        /// </summary>
        private void SwitchPageHandler(bool next)
        {
            if (target != null)
            {
                if (next)
                {
                    target.SwitchNextPageHandler();
                }
                else
                {
                    target.SwitchPrePageHandler();
                }
            }
        }

    }
}
