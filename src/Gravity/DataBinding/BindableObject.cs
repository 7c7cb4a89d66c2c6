using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Base of the view models and item models that are not components.
    /// </summary>
    public class BindableObject : INotifyPropertyChanged
    {
        public event Action<object, string> PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the field.
        /// Returns whether the value changed.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            Action<object, string> handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, propertyName);
            }
        }

        /// <summary>
        /// Tells every listener that all properties may have changed (an empty property name).
        /// </summary>
        public void NotifyAllPropertiesChanged()
        {
            NotifyPropertyChanged(string.Empty);
        }
    }
}
