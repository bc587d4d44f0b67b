/*
 * Lets a plain Action be queued on a dispatcher. The inner two-argument call binds to Dispatcher's
 * own BeginInvoke(Delegate, object[]), because instance methods take precedence, so it does not
 * call itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace dorriVan
{
    public static class DispatcherExtensions
    {
        public static DispatcherOperation BeginInvoke(this Dispatcher dispatcher, Action a)
        {
            return dispatcher.BeginInvoke(a, null);
        }
    }
}
