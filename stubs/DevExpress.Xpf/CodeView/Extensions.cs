// Stand-in for the DevExpress WPF controls (DevExpress.Xpf.CodeView, not served here): the small
// collection and string helpers the callers importing this namespace (or its Extensions class with
// `using static`) use.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.CodeView
{
    public static class Extensions
    {
        /// <summary>Adds the items one by one, in order.</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            if (items == null)
                return;
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>The position of the first item that matches, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>True when the text is null, empty or only white space.</summary>
        public static bool IsWhitespace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }
    }
}
