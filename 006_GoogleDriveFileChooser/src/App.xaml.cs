using System.Windows;

namespace GoogleDriveFileChooser
{
    public partial class App : Application
    {
    }
}
