using System;
using System.Collections;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The order in which a list widget shows a source list: the source's items sorted by Sort
    /// (the source order when Sort is null). Refresh re-reads and re-sorts the source.
    /// </summary>
    public interface ICollectionView : IEnumerable, INotifyCollectionChanged
    {
        IEnumerable SourceCollection { get; }
        Comparison<object> Sort { get; set; }
        int Count { get; }
        object this[int index] { get; }

        void Refresh();
    }
}
