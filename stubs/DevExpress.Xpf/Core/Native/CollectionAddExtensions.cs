// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.Core.Native, not served here): AddRange
// for any collection (a dictionary takes key/value pairs) and for an items control's Items, as the
// callers importing this namespace use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core.Native
{
    public static class CollectionAddExtensions
    {
        /// <summary>Adds the items one by one, in order (a dictionary throws on a key it already has).</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                return;
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>Adds the items to an items control's Items, one by one, in order.</summary>
        public static void AddRange(this ItemCollection collection, IEnumerable items)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                return;
            foreach (object item in items)
                collection.Add(item);
        }
    }
}
