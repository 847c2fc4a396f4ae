/*
 * Hands the text items to an external label program. It writes a file beside the assembly whose
 * first line is the unit, second line the format, and then the items, and it starts the program's
 * executable on that file. Any failure while writing or launching ends in one generic error box,
 * and the exception details are dropped.
 */
using CADConnect.Interfaces;
using CADConnect.Enums;
using CADConnect.Utils;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace CADConnect.Implementations
{
    internal class BrilaRixPlusDataExporter : IDataExporter
    {
        public void ExportData(IEnumerable<string> items, string format, Unit unit)
        {
            try
            {
                string filePath = WriteExportFile(items, format, unit);
                // The path is wrapped in quotes so a folder with spaces reaches the program as one
                // argument. The process is started and not waited on.
                Process.Start(AppConfig.Instance.BrilaRixEXEPath, "\"" + filePath + "\"");
            }
            catch(Exception)
            {
                DXMessageBox.Show("Error integrating with BrilaRix Plus", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes the file the label program reads and returns its path; kept apart from the
        /// message box so the writing runs where WPF does not.
        /// </summary>
        internal static string WriteExportFile(IEnumerable<string> items, string format, Unit unit)
        {
            List<string> csvValues = new List<string>();
            // Only Millimeters maps to Metric. Inches, and any other value, write Inch.
            string units = unit == Unit.Millimeters ? "Metric" : "Inch";
            csvValues.Add(units);
            csvValues.Add(format);
            csvValues.AddRange(items);

            string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The same fixed name is used on every export, so each run targets the same file next
            // to the assembly.
            string fileName = "TempCSVExport.csv";
            string filePath = Path.Combine(currentDir, fileName);
            CSVUtil.WriteToCSV(filePath, csvValues);
            return filePath;
        }
    }
}
