/*
 * Fills a container with one copy of a template for each item of a bound list. Start creates the
 * ItemContainerGenerator, then a Binding from sourcePath into ItemsSource, and adds it to the
 * nearest DataContext, which sets the list into the generator. OnDestroy removes that binding and
 * clears the generated copies.
 */
using System.Collections;
using Gravity.DataBinding.UI;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Shows a list: one copy of itemTemplate under container for each item of the list at sourcePath.
    /// </summary>
    public class ContainerControlBinder : MonoBehaviour
    {
        public string sourcePath;
        public Transform container;
        public GameObject itemTemplate;

        private IBinding binding;
        private IDataContext dataContext;
        private ItemContainerGenerator generator;

        /// <summary>
        /// This is the binding's target member. Before Start has made the generator, a set value is
        /// dropped and the getter returns null.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return generator != null ? generator.Source : null; }
            set
            {
                if (generator != null)
                {
                    generator.Source = value;
                }
            }
        }

        /// <summary>
        /// The generator is made before the binding is added, so any value the binding sets at once
        /// reaches it.
        /// </summary>
        void Start()
        {
            if (container == null)
            {
                container = transform;
            }

            generator = new ItemContainerGenerator(container, itemTemplate);
            binding = new Binding(sourcePath, this, "ItemsSource");

            dataContext = BindingUtility.FindDataContext(transform);
            // Without a DataContext the list never arrives and the container stays as it is.
            if (dataContext == null)
            {
                Debug.LogError("Failed to find DataContext", gameObject);
                return;
            }

            dataContext.AddBinding(binding);
        }

        void OnDestroy()
        {
            // The binding is removed only when it was added, since dataContext is still null when
            // the lookup failed.
            if (dataContext != null)
            {
                dataContext.RemoveBinding(binding);
            }

            if (generator != null)
            {
                generator.Clear();
            }
        }
    }
}
