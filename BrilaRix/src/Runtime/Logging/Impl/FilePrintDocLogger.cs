using BrilaRix.Model;
using log4net;

namespace BrilaRix.Runtime.Logging.Impl
{
    /// <summary>
    /// Writes one line per printed document to the print log: the logger "PrintDoc", whose
    /// appender PrintDocAppender LabelEditorViewModel points at LogFolder.
    /// </summary>
    public class FilePrintDocLogger : IPrintDocLogger
    {
        private static readonly FilePrintDocLogger instance = new FilePrintDocLogger();
        private static readonly ILog log = LogManager.GetLogger("PrintDoc");

        public static FilePrintDocLogger Instance()
        {
            return instance;
        }

        private FilePrintDocLogger()
        {
        }

        public void OnPrinting(Document document, int labelNumer)
        {
            log.InfoFormat("{0}; format {1}; printer {2}; labels {3}", document.Name,
                document.Format != null ? document.Format.Name : "", document.PrinterInfo, labelNumer);
        }
    }
}
