using System;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The registry of named binding sources (view models). A binding path starts with the name of a
    /// source registered here, e.g. "ShopViewModel.ShopCoinItemList[0].BuyCommand".
    /// PropertyChanged is raised with the source name when a source is added or removed, so bindings
    /// made before their source exists pick it up.
    /// </summary>
    public class BindingManager : INotifyPropertyChanged
    {
        private static BindingManager instance;

        public static BindingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BindingManager();
                }

                return instance;
            }
        }

        private readonly Dictionary<string, object> sources = new Dictionary<string, object>();
        private readonly List<string> sourceNames = new List<string>();

        public event Action<object, string> PropertyChanged;

        /// <summary>The registered source names, in the order they were added.</summary>
        public IList<string> SourceNames
        {
            get { return sourceNames.AsReadOnly(); }
        }

        /// <summary>Registers source under name; a source already under that name is replaced.</summary>
        public void AddSource(object source, string name)
        {
            if (source == null || string.IsNullOrEmpty(name))
            {
                return;
            }

            object current;
            if (sources.TryGetValue(name, out current))
            {
                if (ReferenceEquals(current, source))
                {
                    return;
                }
            }
            else
            {
                sourceNames.Add(name);
            }

            sources[name] = source;
            NotifyPropertyChanged(name);
        }

        /// <summary>Removes every name under which source is registered.</summary>
        public void RemoveSource(object source)
        {
            if (source == null)
            {
                return;
            }

            List<string> removed = null;
            foreach (KeyValuePair<string, object> pair in sources)
            {
                if (ReferenceEquals(pair.Value, source))
                {
                    if (removed == null)
                    {
                        removed = new List<string>();
                    }

                    removed.Add(pair.Key);
                }
            }

            if (removed == null)
            {
                return;
            }

            foreach (string name in removed)
            {
                sources.Remove(name);
                sourceNames.Remove(name);
                NotifyPropertyChanged(name);
            }
        }

        /// <summary>The source registered under name, or null.</summary>
        public object GetSource(string name)
        {
            object source;
            if (name != null && sources.TryGetValue(name, out source))
            {
                return source;
            }

            return null;
        }

        private void NotifyPropertyChanged(string name)
        {
            Action<object, string> handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, name);
            }
        }
    }
}
