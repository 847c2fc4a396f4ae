/*
 * Extension helpers for collections. Each IsEmpty overload treats null as empty. RemoveAll deletes
 * the matching items in place, by index for lists and by a copied match list for other
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.PrintDoc.Utils
{
    public static class CollectionExtensions
    {
        public static bool IsEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        public static void RemoveAll<T>(this ICollection<T> items,
          Func<T, bool> predicate)
        {
            if (items is IList<T> list)
            {
                // Walks backwards, so each RemoveAt shifts only indices that have already been
                // checked.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (predicate(list[i]))
                    {
                        list.RemoveAt(i);
                    }
                }
            }
            else
            {
                // ToList takes a snapshot, so the collection is not changed while the query is
                // still enumerating it.
                foreach (var item in items.Where(predicate).ToList())
                {
                    items.Remove(item);
                }
            }
        }
    }
}
