/*
 * Keeps a dictionary of values from a caller-supplied collection, keyed by a caller-supplied uid,
 * and rebuilds it from the collection when a lookup misses.
 */
using System.Collections.Generic;

namespace BrilaRix.Model
{
    public class DictionaryLoader<K, T>
    {
        protected Dictionary<K, T> Dictionary = new Dictionary<K, T>();
        protected GetCollection<T> GetValues;
        protected GetUid<K, T> GetUid;
        public DictionaryLoader(GetCollection<T> getValues, GetUid<K, T> getUid)
        {
            this.GetValues = getValues;
            this.GetUid = getUid;
        }
        public T GetByUid(K uid)
        {
            T ret;
            if (!this.Dictionary.TryGetValue(uid, out ret))
            {
                // On a miss the whole cache is reloaded; a uid still absent returns default(T) and
                // triggers another reload next time.
                InitDictionary();
                this.Dictionary.TryGetValue(uid, out ret);
            }
            return ret;
        }
        protected void InitDictionary()
        {
            this.Dictionary.Clear();
            var values = GetValues();
            if (values == null)
            {
                return;
            }
            foreach (T value in values)
            {
                // Indexer assignment means a later value with a duplicate uid replaces the earlier
                // one rather than throwing.
                this.Dictionary[this.GetUid(value)] = value;
            }
        }
    }
}
