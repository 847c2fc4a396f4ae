using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace GoogleDriveFileChooser
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A file named on the command line is saved to the Drive; without one, a file is opened from it.
            var chooser = e.Args.Length > 0
                ? new FileChooser(File.OpenRead(e.Args[0]), AppDomain.CurrentDomain.BaseDirectory)
                : new FileChooser(CultureInfo.CurrentCulture.Name, AppDomain.CurrentDomain.BaseDirectory);
            // A failed sign-in closes the chooser inside its constructor, which takes it out of Windows.
            if (Windows.Count == 0)
            {
                Shutdown();
                return;
            }
            // An opened file is written, under its Drive name, to the folder the program was started from.
            if (chooser.ShowDialog() == true && e.Args.Length == 0)
                using (var file = File.Create(Path.Combine(Environment.CurrentDirectory, chooser.FileName)))
                    chooser.stream.CopyTo(file);
        }
    }
}
