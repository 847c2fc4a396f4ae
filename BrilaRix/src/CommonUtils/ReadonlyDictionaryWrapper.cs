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
            // The array is stored as given. Enumeration and Count cover every dictionary in it.
            _dictionaries = dictionaries;
        }

        public IEnumerator<KeyValuePair<K, T>> GetEnumerator()
        {
            // Enumerates every dictionary, skipping a key already held by an earlier one, so the
            // entries seen here match what lookups find.
            for (int i = 0; i < _dictionaries.Length; i++)
                foreach (var pair in _dictionaries[i])
                    if (!_dictionaries.Take(i).Any(d => d.ContainsKey(pair.Key))) yield return pair;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => Enumerable.Count(this);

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
