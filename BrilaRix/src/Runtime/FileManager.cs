using System;
using System.IO;
using System.Text;
using BrilaRix.Model;
using BrilaRix.Properties;
using BrilaRix.Runtime.Serialization;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// Opens and saves projects (.pemx): the first line holds the version of the program that
    /// saved the file, the rest is the project written by the serializer. An open project keeps
    /// its file open in Project.FileStream, so another instance can read it but not write it.
    /// </summary>
    public sealed class FileManager
    {
        private static readonly object SyncRoot = new object();

        private static volatile FileManager _instance;

        private readonly BrilaRixSerializer _serializer = new BrilaRixSerializer();

        private FileManager()
        {
            AppVersion = new AppVersion(typeof(FileManager).Assembly.GetName().Version.ToString());
        }

        public static FileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new FileManager();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The version of the running program, written into every project it saves.
        /// </summary>
        public AppVersion AppVersion { get; private set; }

        /// <summary>
        /// A file that is open in another instance is read without the lock, and lockedCallback
        /// is called.
        /// </summary>
        public Project OpenProject(string fileName, Action lockedCallback)
        {
            FileStream stream;
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (IOException) when (File.Exists(fileName))
            {
                lockedCallback();
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            try
            {
                var reader = new StreamReader(stream, Encoding.UTF8, false, 4096, true);
                string version = reader.ReadLine();
                Project project = _serializer.Deserialize<Project>(reader.ReadToEnd());
                project.Version = version;
                project.FileStream = stream;
                return project;
            }
            catch
            {
                // A file that cannot be read is not kept open.
                stream.Close();
                throw;
            }
        }

        /// <summary>
        /// Writes the project, its documents marked as saved, into its open file, or opens (and
        /// from then on keeps) the named one. Returns false, after calling lockedCallback, when
        /// another instance holds that file.
        /// </summary>
        public bool SaveProject(string fileName, Project project, Action lockedCallback)
        {
            FileStream stream = project.FileStream;
            if (stream == null || !stream.CanWrite || Path.GetFullPath(stream.Name) != Path.GetFullPath(fileName))
            {
                try
                {
                    stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
                catch (IOException) when (File.Exists(fileName))
                {
                    lockedCallback();
                    return false;
                }
                CloseProject(project);
                project.FileStream = stream;
            }
            foreach (Document document in project.Documents)
            {
                document.Saved = true;
            }
            stream.SetLength(0);
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                writer.WriteLine(AppVersion);
            }
            _serializer.Serialize(project, stream);
            stream.Flush();
            project.Version = AppVersion.ToString();
            return true;
        }

        /// <summary>
        /// Releases the project's file.
        /// </summary>
        public void CloseProject(Project project)
        {
            if (project != null && project.FileStream != null)
            {
                project.FileStream.Close();
                project.FileStream = null;
            }
        }

        /// <summary>
        /// The folder an image dialog starts in: the images folder from the settings, or the
        /// user's Pictures folder.
        /// </summary>
        public string GetOpenPicturesDirectory()
        {
            if (!string.IsNullOrEmpty(Settings.Default.ImagesFolder))
            {
                return Settings.Default.ImagesFolder;
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }
    }
}
