using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.CommonUtils
{
    /// <summary>
    /// Presents several dictionaries as one read-only view. Lookups try each dictionary in the
    /// order passed, so an earlier dictionary wins when a key appears in more than one.
    /// </summary>
    public class ReadonlyDictionaryWrapper<K, T> : IReadOnlyDictionary<K, T>
    {
        private Dictionary<K, T>[] _dictionaries;
        public ReadonlyDictionaryWrapper(params Dictionary<K, T>[] dictionaries)
        {
            // The array is stored as given. At least one dictionary is needed, since enumeration
            // and Count index element 0.
            _dictionaries = dictionaries;
        }

        public IEnumerator<KeyValuePair<K, T>> GetEnumerator()
        {
            // Enumerates only the first dictionary, so the entries seen here can differ from the
            // keys that lookups find.
            return _dictionaries[0].GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _dictionaries[0].Count;

        public bool ContainsKey(K key)
        {
            // True if any of the dictionaries holds the key.
            return _dictionaries.Any(dictionary => dictionary.ContainsKey(key));
        }

        public bool TryGetValue(K key, out T value)
        {
            // Stops at the first dictionary that has the key, so a later duplicate is never
            // returned.
            foreach (var dict in _dictionaries)
                if (dict.TryGetValue(key, out value)) return true;

            value = default;
            return false;
        }

        public T this[K key]
        {
            get
            {
                if (TryGetValue(key, out var value)) return value;
                // Reached only when no dictionary holds the key.
                throw new KeyNotFoundException();
            }
        }

        public IEnumerable<K> Keys { get; private set; }
        public IEnumerable<T> Values { get; private set; }
    }
}
