using BrilaRix.Runtime.Serialization;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// Reads and writes the files that carry catalogue data whole: the formats database package
    /// (.pemex), exported user formats (.pemef) and the seed file of the database bootstrap.
    /// </summary>
    public sealed class FullDataFileManager
    {
        private static readonly object SyncRoot = new object();

        private static volatile FullDataFileManager _instance;

        private readonly FullDataSerializer _serializer = new FullDataSerializer();

        private FullDataFileManager()
        {
        }

        public static FullDataFileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new FullDataFileManager();
                    }
                }
                return _instance;
            }
        }

        public T Open<T>(string fileName)
        {
            return _serializer.DeserializeBinaryFromFile<T>(fileName);
        }

        public void Save<T>(string fileName, T data)
        {
            _serializer.SerializeBinaryToFile(data, fileName);
        }
    }
}
