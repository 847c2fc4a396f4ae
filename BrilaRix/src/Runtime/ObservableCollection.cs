/*
 * Extension that reorders an ObservableCollection in place by clearing it and re-adding the items
 * in sorted order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrilaRix.Runtime
{
    public static class ObservableCollection
    {
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> source, Func<TSource, TKey> keySelector, bool isAZ)
        {
            // ToList snapshots the order before Clear; a lazy query would see an empty source.
            var sortedEnumerable = isAZ ? source.OrderBy(keySelector).ToList() : source.OrderByDescending(keySelector).ToList();
            source.Clear();
            foreach (var item in sortedEnumerable)
            {
                source.Add(item);
            }
        }
    }
}
