/*
 * Event data holding the previous and new selected item of type T.
 */
using System;

namespace dorriVan
{
    public class SelectedItemChangedEventArgs<T> : EventArgs
    {
        public T oldSelected { get; set; }
        public T newSelected { get; set; }
    }
}
