using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.LMD;
using BrilaRix.Model;
using NHibernate;
using NHibernate.Linq;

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

        /// <summary>
        /// An .lmd page prints on an office printer: each format gets the printer type named
        /// Laser/Inkjet (else the first one) and the media type of a stored format of that printer
        /// type (else the first one), from the database.
        /// </summary>
        public Project OpenJSoftProject(string fileName)
        {
            Project project = LMDFile.ConvertLMDFile(fileName);
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                var printerType = session.Query<PrinterType>().FirstOrDefault(p => p.Name == "Laser/Inkjet") ?? session.Query<PrinterType>().First();
                var mediaType = session.Query<Format>().Where(f => f.PrinterType.Id == printerType.Id).Select(f => f.MediaType).FirstOrDefault() ?? session.Query<MediaType>().First();
                project.Documents.ForEach(d => { d.Format.PrinterType = printerType; d.Format.MediaType = mediaType; });
            }
            return project;
        }
    }
}
