// Stand-in for DevExpress.Mvvm.Native's sequence extensions (DevExpress MVVM, not served here):
// ToObservableCollection copies a sequence into a new ObservableCollection; ForEach runs an
// action on every element of a sequence.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }

        /// <summary>
        /// Runs the action on each element in order. The sequence is enumerated once, so removing
        /// elements of the underlying list inside the action is only safe on a copy.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            foreach (T item in source)
                action(item);
        }
    }
}
