/*
 * An ObservableCollection that can take many items at once: AddRange adds them without a
 * notification per item and then raises one Reset (and the Count and indexer changes), so a bound
 * list is rebuilt once. The optional action runs after the notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace dorriVan
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        #region constructor
        public ObservableCollectionEx()
            : base()
        {
        }
        #endregion

        #region AddRange
        public void AddRange(IEnumerable<T> items)
        {
            AddRange(items, null);
        }

        public void AddRange(IEnumerable<T> items, Action action)
        {
            if (items != null)
            {
                CheckReentrancy();
                foreach (T item in items)
                {
                    Items.Add(item);
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            if (action != null)
                action();
        }
        #endregion
    }
}
