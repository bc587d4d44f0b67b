/*
 * Index lookup, add-or-replace and remove for untyped lists, matching entries by hash code instead
 * of Equals.
 */
using System.Collections;

namespace dorriVan
{
    public static class IListExtensions
    {
        // Methods

        public static int GetEntryIndex(this IList items, object item)
        {
            // Returns the index of the first non-null entry whose hash code equals the item's, or
            // -1. Distinct objects with equal hash codes count as the same entry, and a null item
            // throws NullReferenceException.
            for (int index = 0; index < items.Count; index++)
            {
                object currentItem = items[index];
                if (currentItem != null && currentItem.GetHashCode().Equals(item.GetHashCode()))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Appends when there is no match. When a match exists, it is overwritten only if
        /// replaceExist is true.
        /// </summary>
        public static void Add(this IList list, object item, bool replaceExist)
        {
            int idx = GetEntryIndex(list, item);
            if (idx == -1) 
            { 
                list.Add(item); 
            }
            else
            { 
                if (replaceExist) 
                    list[idx] = item; 
            }
        }

        /// <summary>
        /// Only the first match is removed. IList already has an instance Remove(object), which C#
        /// prefers, so list.Remove(x) never reaches this method; it runs only when called as
        /// IListExtensions.Remove(list, x).
        /// </summary>
        public static void Remove(this IList list, object item)
        {
            int idx = GetEntryIndex(list, item);
            if (idx != -1)
            {
                list.RemoveAt(idx);
            }
        }
    }
}
