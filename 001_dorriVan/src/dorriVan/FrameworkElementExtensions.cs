/*
 * Looks up a resource key the way XAML does: first the Resources of the element and each ancestor
 * going upward, then the application's resources.
 */
using System.Windows;

namespace dorriVan
{
    public static class FrameworkElementExtensions
    {
        public static object TryFindResource(this FrameworkElement element, object resourceKey)
        {
            // The walk stops at the first parent that isn't a FrameworkElement, and a resource
            // stored with a null value counts as not found.
            for (FrameworkElement parent = element; parent != null; parent = parent.Parent as FrameworkElement)
            {
                object obj = parent.Resources[resourceKey];
                if (obj != null)
                    return obj;
            }

            return Application.Current.Resources[resourceKey];
        }
    }
}
