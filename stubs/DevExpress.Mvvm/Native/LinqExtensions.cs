// Stand-in for DevExpress.Mvvm.Native's ToObservableCollection (DevExpress MVVM): copies a
// sequence into a new ObservableCollection.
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
    }
}
