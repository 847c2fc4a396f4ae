/*
 * Tests the three exporters by writing temporary files and reading them back. CSVUtil writes plain
 * lines, ExcelDataExporter writes a one-sheet workbook, and BrilaRixPlusDataExporter writes the
 * layout that the label program parses.
 */
using CADConnect.Enums;
using CADConnect.Implementations;
using CADConnect.Utils;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace CADConnect.Tests
{
    public class ExportTests
    {
        [Fact]
        public void Csv_WritesOneItemPerLine_WithoutCommas()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");

            // A comma inside an item is removed rather than quoted, and a null item becomes an
            // empty line; the lines are read back as UTF-8.
            CSVUtil.WriteToCSV(path, new List<string> { "P-101", "a,b", null, "last" });

            Assert.Equal(new[] { "P-101", "ab", "", "last" }, File.ReadAllLines(path, Encoding.UTF8));
            File.Delete(path);
        }

        [Fact]
        public void Excel_WritesEachItemInColumnAOfTheExportSheet()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");

            // Each item goes in column A of its own row on a sheet named Export; quotes are kept
            // as they are, and null becomes an empty cell value.
            new ExcelDataExporter().WriteWorkbook(path, new[] { "P-101", "say \"hi\"", null });

            using (var document = SpreadsheetDocument.Open(path, false))
            {
                var workbook = document.WorkbookPart;
                Sheet sheet = workbook.Workbook.Descendants<Sheet>().Single();
                Assert.Equal("Export", sheet.Name.Value);
                var worksheet = (WorksheetPart)workbook.GetPartById(sheet.Id.Value);
                // Single fails if any row holds more than one cell.
                var cells = worksheet.Worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().Single().CellValue.Text);
                Assert.Equal(new[] { "P-101", "say \"hi\"", "" }, cells);
            }
            File.Delete(path);
        }

        /// <summary>
        /// Reads the file as the label program's CreateProjectFromCSV does: every line split on
        /// commas, the second field the format name, the fields after it one label each.
        /// </summary>
        [Fact]
        public void BrilaRix_WritesUnitsFormatAndItems_AsTheLabelProgramReadsThem()
        {
            // WriteExportFile chooses the path itself and returns it; the unit Millimeters is
            // written as Metric.
            string path = BrilaRixPlusDataExporter.WriteExportFile(new[] { "P-101", "Valve, main" }, "Tag 12x40", Unit.Millimeters);

            var data = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                data.AddRange(line.Split(','));
                // A line ending in a comma leaves an empty last field, which is dropped so that
                // only content fields are compared.
                if (data.Last() == "")
                    data.RemoveAt(data.Count - 1);
            }

            // The expected order is the unit word, then the format name, then each item, with the
            // comma in Valve, main removed.
            Assert.Equal(new[] { "Metric", "Tag 12x40", "P-101", "Valve main" }, data);
        }
    }
}
