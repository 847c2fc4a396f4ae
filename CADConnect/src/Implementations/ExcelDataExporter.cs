/*
 * Exports the items to a new .xlsx workbook with one sheet named Export, placing each item in its
 * own row of the first column. ExportData handles the empty check, the save dialog and the result
 * messages. WriteWorkbook does the Open XML writing and lets exceptions propagate to ExportData,
 * which shows them in an error box.
 */
using CADConnect.Enums;
using CADConnect.Interfaces;
using DevExpress.Xpf.Core;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CADConnect.Implementations
{
    internal class ExcelDataExporter : IDataExporter
    {
        public void ExportData(IEnumerable<string> items, string format, Unit unit)
        {
            // Null or empty input ends here with an information box, and no file dialog is shown.
            if (items == null || !items.Any())
            {
                DXMessageBox.Show("There are no items to export.", "Export Excel", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var sfd = new SaveFileDialog
            {
                Title = "Save Excel File",
                Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
                FileName = "Export.xlsx",
                OverwritePrompt = true
            };

            // A false or null dialog result means the user cancelled, so nothing is written.
            if (sfd.ShowDialog() != true)
                return;

            try
            {
                WriteWorkbook(sfd.FileName, items);

                DXMessageBox.Show("Export successful:\n" + sfd.FileName,
                                  "Export Excel",
                                  MessageBoxButton.OK,
                                  MessageBoxImage.Information);
            }
            catch (System.Exception ex)
            {
                DXMessageBox.Show("Error exporting Excel:\n" + ex.Message,
                                  "Error",
                                  MessageBoxButton.OK,
                                  MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes the workbook; kept apart from the dialog and message boxes so the writing runs
        /// where WPF does not.
        /// </summary>
        internal void WriteWorkbook(string fileName, IEnumerable<string> items)
        {
            // SpreadsheetDocument.Create makes a new package at the path, replacing any existing
            // file. Disposing it at the end of the using block writes the parts to disk.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook))
            {
                // Add a WorkbookPart to the document.
                WorkbookPart workbookpart = document.AddWorkbookPart();
                workbookpart.Workbook = new Workbook();

                // Add a single WorksheetPart.
                WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                SheetData sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);

                // Append Sheets (only one sheet)
                Sheets sheets = workbookpart.Workbook.AppendChild(new Sheets());
                // Id ties the sheet entry to the worksheet part through its relationship id.
                // SheetId must be unique among sheets, and 1 serves for the single sheet.
                Sheet sheet = new Sheet()
                {
                    Id = workbookpart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = "Export"
                };
                sheets.Append(sheet);

                // Fill in rows.
                foreach (var item in items)
                {
                    // Cell values need no quote escaping: the OpenXml SDK writes them as XML text.
                    string text = item;

                    // New row
                    Row row = new Row();
                    // Neither the row nor the cell gets a reference, so placement follows document
                    // order: each item lands in the next row, in the first column.
                    row.Append(CreateCell(text));

                    sheetData.Append(row);
                }

                // Finish.
                workbookpart.Workbook.Save();
            }
        }

        private Cell CreateCell(string text)
        {
            Cell cell = new Cell();
            // The text is stored directly in the cell instead of in a shared string table.
            cell.DataType = CellValues.String;
            // A null item becomes an empty cell value rather than an exception.
            cell.CellValue = new CellValue(text ?? string.Empty);
            return cell;
        }
    }
}
