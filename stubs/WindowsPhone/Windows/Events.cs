// Stands in for the Windows Phone platform: the event argument types of the element tree.
using System;

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs() { }
        public object OriginalSource { get; internal set; }
        internal bool handled;
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public ExceptionRoutedEventArgs(Exception ex) { ErrorException = ex; }
        public Exception ErrorException { get; internal set; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);


}
