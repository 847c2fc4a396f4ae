/*
 * Serves as the AutoCAD extension entry point and loads CADConnect.cuix from the assembly's folder
 * as a partial customization file. Initialize installs an assembly resolver and an Idle handler.
 * The handler waits for an active document and unsubscribes after its third counted call. Each
 * counted call runs the menu load, which first checks whether the main menu's partial CUI list
 * already names the file. If not, it queues MENULOAD with FILEDIA turned off, queues FILEDIA back
 * to 1, and writes a first-run flag under the current user's registry.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Runtime;
using CADConnect.Interfaces;
using CADConnect.Implementations;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace CADConnect
{
    public class PluginExtension : IExtensionApplication
    {
        private ILogger _logger; 
        const string RegPath = @"Software\CADConnect";
        const string RegFirstRunDone = "FirstRunDone";

        /// <summary>
        /// Only Idle calls that find an active document are counted.
        /// </summary>
        int _idleInvocationCount = 0;
        const int IdleInvocationThreshold = 3;

        public void Initialize()
        {
            SetupAssemblyResolution();
            _logger = new Logger();
            Application.Idle += OnIdleLoadMenu;
        }

        public void Terminate()
        {
        }

        private void OnIdleLoadMenu(object sender, EventArgs e)
        {
            if (Application.DocumentManager.MdiActiveDocument == null)
            {
                return;
            }


            // The handler unsubscribes on the third counted call but still runs the load that
            // time, so RunMenuLoad can run up to three times. Each run checks IsCuixLoaded first.
            _idleInvocationCount++;
            if (_idleInvocationCount >= IdleInvocationThreshold)
            {
                Application.Idle -= OnIdleLoadMenu;
            }

            var cuix = GetCuixPath();
            RunMenuLoad(cuix);
        }

        private string GetCuixPath()
        {
            string folder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return System.IO.Path.Combine(folder, "CADConnect.cuix");
        }

        private void RunMenuLoad(string cuixPath)
        {
            bool restoreFileDia = false;
            try
            {
                // A missing cuix file ends the load quietly, without a log entry.
                if (!File.Exists(cuixPath)) return;

                _logger.LogInfo("Starting MenuLoad");

                if (!IsCuixLoaded(cuixPath))
                {
                    _logger.LogInfo("CUIX not loaded yet");

                    // FILEDIA is set to 0 so MENULOAD reads the path from the command line instead
                    // of opening a file dialog; a queued FILEDIA command sets it back to 1 after MENULOAD.
                    Application.SetSystemVariable("FILEDIA", 0);
                    restoreFileDia = true;

                    // When a command is already running, only the quoted path is queued and no
                    // MENULOAD command is sent.
                    if (!string.IsNullOrEmpty(Application.DocumentManager.MdiActiveDocument.CommandInProgress))
                    {
                        _logger.LogInfo("Command in Progress");
                        Application.DocumentManager.MdiActiveDocument.SendStringToExecute("\"" + cuixPath + "\" ", true, false, true);
                    }
                    else
                    {
                        _logger.LogInfo("No command in Progress");
                        String cmd = "_.MENULOAD \"" + cuixPath + "\" ";
                        RunCommand(cmd);
                    }

                    // restoreFileDia is cleared once FILEDIA 1 is queued, so the catch block
                    // resets FILEDIA directly only when the failure came before that point.
                    Application.DocumentManager.MdiActiveDocument.SendStringToExecute("_.FILEDIA 1 ", true, false, false);
                    restoreFileDia = false;
                    MarkFirstRunDone();
                }
                else
                {
                    _logger.LogInfo("CUIX already loaded");
                }
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, "Error Running Menu Load");
                if (restoreFileDia)
                    Application.SetSystemVariable("FILEDIA", 1);
            }
        }
        private void RunCommand(string cmd)
        {
            // The "^C " string cancels any running command before the MENULOAD string is queued.
            Application.DocumentManager.MdiActiveDocument.SendStringToExecute("^C ", true, false, true);
            _logger.LogInfo(cmd);
            Application.DocumentManager.MdiActiveDocument.SendStringToExecute(cmd, true, false, false);
        }

        /// <summary>
        /// CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it if needed, before the
        /// flag is written as the string "1".
        /// </summary>
        private void MarkFirstRunDone()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RegPath))
            {
                key.SetValue(RegFirstRunDone, "1", RegistryValueKind.String);
            }
        }

        /// <summary>
        /// MENUNAME gives the main customization file's path without an extension, so ".cuix" is
        /// appended. If that file does not exist, the result is false. The match is a
        /// case-insensitive substring test on the file name, so a partial entry ending in
        /// "MyCADConnect.cuix" would also count as loaded.
        /// </summary>
        private static bool IsCuixLoaded(string cuixFullPath)
        {
            string file = Path.GetFileName(cuixFullPath);
            var obj = Application.GetSystemVariable("MENUNAME");
            string menuCuix = (string)obj + ".cuix";

            if (!File.Exists(menuCuix))
                return false;

            var cs = new CustomizationSection(menuCuix);
            StringCollection loaded = cs.PartialCuiFiles;

            foreach (string f in loaded)
            {
                if (f != null && f.ToLower().Contains(file.ToLower()))
                    return true;
            }

            return false;
        }
        private static void SetupAssemblyResolution()
        {
            // A failed load is retried from the plugin's own folder by simple name. For example,
            // "Newtonsoft.Json, Version=…, Culture=neutral" becomes Newtonsoft.Json.dll, and the
            // requested version is ignored. Returning null lets normal resolution failure go on.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var assemblyName = new AssemblyName(args.Name).Name + ".dll";
                var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyName);

                if (File.Exists(path))
                    return Assembly.LoadFrom(path);

                return null;
            };
        }
    }
}
