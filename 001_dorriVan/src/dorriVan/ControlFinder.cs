/*
 * Finds elements in the visual tree through VisualTreeHelper: the first child of a type (depth
 * first, the element itself excluded), the nearest parent of a type, and, as extension methods,
 * every FrameworkElement below an element or the first one of a type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace dorriVan
{
    public static class ControlFinder
    {
        #region Children
        /// <summary>
        /// Every element below element (children, their children and so on), depth first.
        /// </summary>
        private static IEnumerable<DependencyObject> Descendants(DependencyObject element)
        {
            if (element == null)
                yield break;

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                yield return child;
                foreach (DependencyObject descendant in Descendants(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// First element of type T below parent, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return Descendants(parent).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Every FrameworkElement below element, depth first.
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualChildren(this DependencyObject element)
        {
            return Descendants(element).OfType<FrameworkElement>();
        }

        /// <summary>
        /// First element of type T below element; null when there is none.
        /// </summary>
        public static T GetVisualChild<T>(this DependencyObject element) where T : DependencyObject
        {
            return FindVisualChild<T>(element);
        }
        #endregion

        #region Parents
        /// <summary>
        /// Nearest element of type T above child (its parent, the parent's parent and so on); null
        /// when there is none.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            if (child == null)
                return null;

            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null)
            {
                if (parent is T)
                    return (T)parent;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
        #endregion
    }
}
