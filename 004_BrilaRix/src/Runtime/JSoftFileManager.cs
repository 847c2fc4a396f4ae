using BrilaRix.LMD;
using BrilaRix.Model;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// Opens a JSoft label file (.lmd) as a new Project through the LMD reader.
    /// </summary>
    public sealed class JSoftFileManager
    {
        private static readonly object SyncRoot = new object();

        private static volatile JSoftFileManager _instance;

        private JSoftFileManager()
        {
        }

        public static JSoftFileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new JSoftFileManager();
                    }
                }
                return _instance;
            }
        }

        public Project OpenJSoftProject(string fileName)
        {
            return LMDFile.ConvertLMDFile(fileName);
        }
    }
}
