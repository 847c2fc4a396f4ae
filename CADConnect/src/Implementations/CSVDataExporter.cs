/*
 * Saves the items to a CSV file the user picks by passing them to CSVUtil.WriteToCSV, and reports
 * success or failure in a message box. Null or empty input and a cancelled dialog both return
 * without writing anything.
 */
using CADConnect.Interfaces;
using CADConnect.Enums;
using CADConnect.Utils;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CADConnect.Implementations
{
    internal class CSVDataExporter : IDataExporter
    {
        public void ExportData(IEnumerable<string> items, string format, Unit unit)
        {
            // Null or empty input stops here, before any dialog opens.
            if (items == null || !items.Any())
            {
                DXMessageBox.Show("There are no items to export.", "Export CSV", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var sfd = new SaveFileDialog
            {
                Title = "Save CSV File",
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                FileName = "Export.csv",
                OverwritePrompt = true
            };

            // ShowDialog returns a nullable bool; both false and null are treated as a cancel.
            if (sfd.ShowDialog() != true)
                return;

            // The sequence is copied into a list before writing.
            var itemsList = new List<string>(items);
            try
            {
                CSVUtil.WriteToCSV(sfd.FileName, itemsList);
                DXMessageBox.Show("Export successful:\n" + sfd.FileName, "Export CSV", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Write errors are shown to the user and are neither rethrown nor logged.
                DXMessageBox.Show("Error exporting CSV:\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
