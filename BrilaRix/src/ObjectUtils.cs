using BrilaRix.Runtime.Serialization;

namespace BrilaRix
{
    /// <summary>
    /// A copy that shares nothing with the original: written out and read back through the
    /// project's JSON serializer.
    /// </summary>
    public static class ObjectUtils
    {
        public static T DeepClone<T>(T original)
        {
            return new BrilaRixSerializer().SerializeDeserialize(original);
        }
    }
}
