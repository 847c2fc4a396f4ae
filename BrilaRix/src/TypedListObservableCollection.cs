using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrilaRix
{
    /// <summary>
    /// An observable collection of T (the language lists of the options dialog).
    /// </summary>
    public class TypedListObservableCollection<T> : ObservableCollection<T>
    {
        public TypedListObservableCollection()
        {
        }

        public TypedListObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}
