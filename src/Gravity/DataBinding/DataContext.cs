using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Holds the bindings of the binders beneath it. Its Source is the root of their paths; while no
    /// Source is set the root is the BindingManager, so a path starts with a registered source name
    /// ("ShopViewModel.GoldNumber"). A list item's DataContext gets the item as its Source.
    /// </summary>
    public class DataContext : MonoBehaviour, IDataContext
    {
        private readonly List<IBinding> bindings = new List<IBinding>();
        private object source;

        public object Source
        {
            get { return source; }
            set
            {
                if (ReferenceEquals(source, value))
                {
                    return;
                }

                source = value;
                Rebind();
            }
        }

        /// <summary>The object the paths are resolved on.</summary>
        public object Root
        {
            get { return source ?? BindingManager.Instance; }
        }

        public void AddBinding(IBinding binding)
        {
            if (binding == null)
            {
                return;
            }

            bindings.Add(binding);
            binding.Bind(Root);
        }

        public void AddBinding(IEnumerable<IBinding> bindingList)
        {
            if (bindingList == null)
            {
                return;
            }

            foreach (IBinding binding in bindingList)
            {
                AddBinding(binding);
            }
        }

        public void RemoveBinding(IBinding binding)
        {
            if (binding == null)
            {
                return;
            }

            binding.Unbind();
            bindings.Remove(binding);
        }

        public void RemoveBinding(IEnumerable<IBinding> bindingList)
        {
            if (bindingList == null)
            {
                return;
            }

            foreach (IBinding binding in new List<IBinding>(bindingList))
            {
                RemoveBinding(binding);
            }
        }

        private void Rebind()
        {
            object root = Root;
            foreach (IBinding binding in bindings.ToArray())
            {
                binding.Bind(root);
            }
        }

        void OnDestroy()
        {
            foreach (IBinding binding in bindings)
            {
                binding.Unbind();
            }

            bindings.Clear();
        }
    }
}
