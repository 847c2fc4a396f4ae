/*
 * Holds one value of T that can be replaced through Object; the implicit conversion returns the
 * held value, or default(T) for a null holder.
 */
using System;

namespace BrilaRix.PrintDoc
{
    public class ObjectHolder<T>
    {
        public static implicit operator T(ObjectHolder<T> holder)
        {
            if (holder == null)
            {
                return default(T);
            }

            return holder.Object;
        }

        public ObjectHolder(T obj)
        {
            Object = obj;
        }

        public ObjectHolder()
        {
        }

        public virtual T Object { get; set; }
    }
}
