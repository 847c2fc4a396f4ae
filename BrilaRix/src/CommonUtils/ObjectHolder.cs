/*
 * Wraps a single value of any type in a settable Target property.
 */
namespace BrilaRix.CommonUtils
{
    public class ObjectHolder<T>
    {
        public T Target { get; set; }

        public ObjectHolder(T target)
        {
            Target = target;
        }
    }
}
