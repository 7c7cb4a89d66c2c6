using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Raised by a bindable object when one of its properties changes.
    /// An empty (or null) property name means every property may have changed.
    /// </summary>
    public interface INotifyPropertyChanged
    {
        event Action<object, string> PropertyChanged;
    }

    /// <summary>
    /// Raised by an observable collection when its items change.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;
    }
}
