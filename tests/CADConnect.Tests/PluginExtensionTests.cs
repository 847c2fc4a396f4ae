using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CADConnect.Tests
{
    public class PluginExtensionTests
    {
        [Fact]
        public void FileDialogsComeBackOnlyAfterTheQueuedMenuLoad()
        {
            string menu = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(menu + ".cuix", "<CustomizationSection />");
            Application.SetSystemVariable("MENUNAME", menu);
            // The menu ships beside the add-in, which the test runner may have copied elsewhere.
            string addIn = Path.GetDirectoryName(typeof(PluginExtension).Assembly.Location);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CADConnect.cuix"), Path.Combine(addIn, "CADConnect.cuix"), true);
            var drawing = new Drawing();
            new PluginExtension().Initialize();
            for (int i = 0; i < 3; i++)
                Application.RaiseIdle();
            // The host runs the queued strings in order: FILEDIA must be set back after MENULOAD has read its path.
            List<string> sent = drawing.Document.SentStrings;
            Assert.InRange(sent.FindIndex(s => s.Contains("FILEDIA 1")), sent.FindIndex(s => s.Contains("MENULOAD")) + 1, sent.Count);
            File.Delete(menu + ".cuix");
        }
    }
}
