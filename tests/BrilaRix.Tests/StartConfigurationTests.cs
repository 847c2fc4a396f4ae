using System;
using System.IO;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Runtime.Logging.Impl;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace BrilaRix.Tests
{
    // The start configures log4net from the program's app.config; the label editor then looks up
    // the rolling-file appender "PrintDocAppender" by name, and the print log goes to it.
    public class StartConfigurationTests
    {
        [Fact]
        public void PrintLogGoesToThePrintDocAppender()
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrilaRix.app.config");
            XmlConfigurator.Configure(LogManager.GetRepository(), new FileInfo(config));

            // As LabelEditorViewModel.ConfigurePrintDocLogger finds and points it.
            var appender = (RollingFileAppender)LogManager.GetRepository().GetAppenders().First(x => x.Name.Equals("PrintDocAppender"));
            string file = Path.Combine(Path.GetTempPath(), "printdoc-" + Guid.NewGuid().ToString("N") + ".log");
            appender.File = file;
            appender.ActivateOptions();

            FilePrintDocLogger.Instance().OnPrinting(new Document { Name = "Rack labels", Format = new Format { Name = "T50X000" } }, 3);
            appender.Close();

            string log = File.ReadAllText(file);
            Assert.Contains("Rack labels; format T50X000", log);
            Assert.Contains("labels 3", log);
        }
    }
}
