namespace BrilaRix.Runtime.Serialization
{
    /// <summary>
    /// Copies and stores catalogue data whole: the binary form keeps what the JSON form leaves
    /// out (printer and media type icons, a format's template images).
    /// </summary>
    public class FullDataSerializer : BrilaRixSerializer
    {
        public new T SerializeDeserialize<T>(T entity)
        {
            return DeserializeBinary<T>(SerializeBinary(entity));
        }
    }
}
