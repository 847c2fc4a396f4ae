/*
 * Defines two AutoCAD commands. Each sets the thread culture from the registry and then opens a
 * non-modal CADConnectWindow. They differ only in the loader they pass in: CADDataLoader or
 * CADDataLoaderSelection.
 */
using Autodesk.AutoCAD.Runtime;
using CADConnect.Implementations;
using CADConnect.Utils;
using System.Windows.Controls;

namespace CADConnect
{
    public class MainCommand
    {
        [CommandMethod("CADConnect")]
        public void CADConnect()
        {
            LocalizationManager.SetCulture();
            CADConnectWindow win = new CADConnectWindow(new CADDataLoader());
            win.Show();
        }
        [CommandMethod("CADConnectSelection")]
        public void CADConnectSelection()
        {
            LocalizationManager.SetCulture();
            CADConnectWindow win = new CADConnectWindow(new CADDataLoaderSelection());
            win.Show();
        }
    }
}
