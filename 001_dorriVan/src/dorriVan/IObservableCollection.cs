/*
 * Combines list access with collection and property change notifications, and adds AddRange for
 * appending a sequence of items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace dorriVan
{
    #region interface
    public interface IObservableCollection<T> : IList<T>, IList, INotifyCollectionChanged, INotifyPropertyChanged
    {
        void AddRange(IEnumerable<T> items);
    }
    #endregion

}
