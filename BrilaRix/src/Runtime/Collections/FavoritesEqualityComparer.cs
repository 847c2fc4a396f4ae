/*
 * Turns a caller-supplied predicate into an IEqualityComparer for LINQ or hashed collections.
 */
using System;
using System.Collections.Generic;

namespace BrilaRix.Runtime.Collections
{
    public class FavoritesEqualityComparer<T> : IEqualityComparer<T>
    {
        public Func<T, T,bool> cmp { get; set; }

        public FavoritesEqualityComparer(Func<T, T, bool> cmp)
        {
            this.cmp = cmp;
        }

        public bool Equals(T x, T y)
        {
            return cmp(x, y);
        }

        /// <summary>
        /// The hash comes from the object itself and not from cmp, so items that cmp treats as
        /// equal must share a hash to match in hashed lookups.
        /// </summary>
        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }
    }
}
