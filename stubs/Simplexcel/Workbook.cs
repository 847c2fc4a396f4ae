// Stand-in for Simplexcel's Workbook (this is not the real library): the sheets 004's
// XlsExportUtil adds, saved as a real .xlsx file through DocumentFormat.OpenXml (texts in the
// shared string table, numbers as numbers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Simplexcel
{
    public sealed class Workbook
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public void Add(Worksheet sheet)
        {
            if (sheet == null)
            {
                throw new ArgumentNullException("sheet");
            }
            if (_sheets.Any(s => string.Equals(s.Name, sheet.Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("The workbook already has a sheet named '" + sheet.Name + "'.", "sheet");
            }
            _sheets.Add(sheet);
        }

        /// <summary>Writes the workbook to an .xlsx file, replacing the file if it exists.</summary>
        public void Save(string path)
        {
            if (_sheets.Count == 0)
            {
                throw new InvalidOperationException("A workbook needs at least one worksheet to be saved.");
            }
            // Only the workbook, worksheet and shared-string parts are written here, with no
            // styles part, whereas Simplexcel also writes a styles part that holds its cell
            // formatting.
            using (var document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new X.Workbook();
                var sheets = workbookPart.Workbook.AppendChild(new X.Sheets());

                var stringPart = workbookPart.AddNewPart<SharedStringTablePart>();
                var stringTable = new X.SharedStringTable();
                var stringIndexes = new Dictionary<string, int>(StringComparer.Ordinal);
                int stringCount = 0;

                uint sheetId = 1;
                foreach (var sheet in _sheets)
                {
                    var sheetData = new X.SheetData();
                    X.Row row = null;
                    foreach (var entry in sheet.Cells.Ordered())
                    {
                        int rowIndex = CellCollection.RowOf(entry.Key);
                        int columnIndex = CellCollection.ColumnOf(entry.Key);
                        if (row == null || row.RowIndex.Value != (uint)(rowIndex + 1))
                        {
                            row = new X.Row { RowIndex = (uint)(rowIndex + 1) };
                            sheetData.Append(row);
                        }
                        var cell = new X.Cell { CellReference = ColumnName(columnIndex) + (rowIndex + 1) };
                        var value = entry.Value;
                        if (value.Text != null)
                        {
                            int index;
                            if (!stringIndexes.TryGetValue(value.Text, out index))
                            {
                                index = stringIndexes.Count;
                                stringIndexes.Add(value.Text, index);
                                var text = new X.Text(EscapeForXml(value.Text));
                                if (text.Text.Length > 0 && (char.IsWhiteSpace(text.Text[0]) || char.IsWhiteSpace(text.Text[text.Text.Length - 1])))
                                {
                                    text.Space = SpaceProcessingModeValues.Preserve;
                                }
                                stringTable.Append(new X.SharedStringItem(text));
                            }
                            stringCount++;
                            cell.DataType = X.CellValues.SharedString;
                            cell.CellValue = new X.CellValue(index.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            cell.CellValue = new X.CellValue(value.Number);
                        }
                        row.Append(cell);
                    }

                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new X.Worksheet(sheetData);
                    worksheetPart.Worksheet.Save();
                    sheets.Append(new X.Sheet
                    {
                        Id = workbookPart.GetIdOfPart(worksheetPart),
                        SheetId = sheetId++,
                        Name = sheet.Name
                    });
                }

                stringTable.Count = (uint)stringCount;
                stringTable.UniqueCount = (uint)stringIndexes.Count;
                stringPart.SharedStringTable = stringTable;
                stringPart.SharedStringTable.Save();
                workbookPart.Workbook.Save();
            }
        }

        /// <summary>Zero-based column number as Excel's letters: 0 is A, 25 is Z, 26 is AA.</summary>
        private static string ColumnName(int column)
        {
            var name = new StringBuilder();
            for (int n = column + 1; n > 0; n = (n - 1) / 26)
            {
                name.Insert(0, (char)('A' + (n - 1) % 26));
            }
            return name.ToString();
        }

        /// <summary>
        /// Characters XML cannot hold (most control characters) are written as _xHHHH_, the way
        /// spreadsheet files escape them; a literal "_xHHHH_" gets its underscore escaped so that it is
        /// read back unchanged.
        /// </summary>
        private static string EscapeForXml(string text)
        {
            StringBuilder result = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                bool invalid = c < 0x20 && c != '\t' && c != '\n' && c != '\r' || c == '\uFFFE' || c == '\uFFFF';
                bool literalEscape = c == '_' && LooksLikeEscape(text, i);
                if (invalid || literalEscape)
                {
                    if (result == null)
                    {
                        result = new StringBuilder(text, 0, i, text.Length + 16);
                    }
                    result.Append("_x").Append(((int)c).ToString("X4")).Append('_');
                }
                else if (result != null)
                {
                    result.Append(c);
                }
            }
            return result == null ? text : result.ToString();
        }

        /// <summary>Whether the text holds "_xHHHH_" (four hexadecimal digits) at the index.</summary>
        private static bool LooksLikeEscape(string text, int index)
        {
            if (index + 7 > text.Length || text[index + 1] != 'x' || text[index + 6] != '_')
            {
                return false;
            }
            for (int i = index + 2; i < index + 6; i++)
            {
                if (!Uri.IsHexDigit(text[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
