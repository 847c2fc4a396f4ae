using System;
using System.IO;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Legacy;
using BrilaRix.Runtime.Legacy.Metadata;
using BrilaRix.Runtime.Legacy.Metadata.Model;
using Ionic.Zip;
using NHibernate;
using NHibernate.Linq;
using Xunit;

namespace BrilaRix.Tests
{
    // Legacy .pem archives: a zip holding TEMP.xml, opened by LegacyFileManager and converted with
    // the printer type looked up in the formats database. The archive's own format is used, as
    // the format dialog's "continue without updating" does.
    [Collection("formats database")]
    public class LegacyImportTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "brilarix-pem-" + Guid.NewGuid().ToString("N"));

        public LegacyImportTests(FormatsDatabase database)
        {
            Directory.CreateDirectory(_dir);
            EnsurePrinterType("Legacy TP-1");
            EnsurePrinterType("Dot Matrix");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        internal static void EnsurePrinterType(string name)
        {
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var tran = session.BeginTransaction())
            {
                if (!session.Query<PrinterType>().Any(p => p.Name == name))
                {
                    session.Save(new PrinterType { Name = name, PrinterGroup = name });
                }
                tran.Commit();
            }
        }

        private string Archive(string printerType, string entryName = "TEMP.xml")
        {
            string xml =
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><document><dalneto><version>1.0</version>" +
                "<format name=\"T50X000\" lock-password=\"secret\" gap-value=\"3\" author=\"QA\">" +
                "<description>Cable labels</description><cuttype>Butt</cuttype><printertype> " + printerType + " </printertype>" +
                "<units>Inches</units><rows>1</rows><columns>2</columns>" +
                "<page width=\"4\" height=\"6\" top-margin=\"0.5\" left-margin=\"0.25\" right-margin=\"0\" bottom-margin=\"0\" color=\"16777215\" />" +
                "<label width=\"2\" height=\"1\" repeat-with=\"2\" repeat-height=\"1\" color=\"16777215\" />" +
                "<font name=\"Arial\" style=\"Bold\" point-size=\"10\" color=\"0\" /></format>" +
                "<fonts><font id=\"1\" name=\"Arial\" color=\"255\" height=\"10\" ptsize=\"-10\" weight=\"700\" /></fonts>" +
                "<labels fm=\"1\" fmorientation=\"1\" fmstyle=\"1\">" +
                "<label id=\"0\" range-id=\"1\"><content zone-id=\"0\" ha=\"0\" va=\"0\">{A1}{B1}[ret]{C1}</content></label>" +
                "<label id=\"1\" range-id=\"1\"><content zone-id=\"0\" ha=\"2\">{D1}</content></label>" +
                "<label id=\"2\" range-id=\"2\"><content zone-id=\"0\">{E1}</content></label>" +
                "</labels><images /><series /><barcodes /></dalneto></document>";
            string file = Path.Combine(_dir, "cables.pem");
            using (var zip = new ZipFile())
            {
                zip.AddEntry(entryName, xml);
                zip.Save(file);
            }
            return file;
        }

        private static string Text(ContentItem paragraph)
        {
            return string.Concat(((Paragraph)paragraph).Content.OfType<TextPart>().Select(t => t.Text));
        }

        [Fact]
        public void LegacyArchiveIsImported()
        {
            Project project = LegacyFileManager.Instance.OpenLegacyFile(Archive("Legacy TP-1"), null, true);

            Assert.Equal("secret", project.Password);
            Document document = Assert.Single(project.Documents);
            Assert.Equal("T50X000", document.Format.Name);
            Assert.Equal("Legacy TP-1", document.Format.PrinterType.Name);
            Assert.Equal(Unit.Inches, document.Format.Unit);
            Assert.Equal(Flag.HOR_B_M, document.Flag);
            Assert.Equal(3, document.Labels.Count);
            Assert.Equal(new[] { "AB", "C" }, document.Labels[0].InlineContent.Select(Text));
            Assert.Equal("D", Text(Assert.Single(document.Labels[1].InlineContent)));
            Assert.Equal("E", Text(Assert.Single(document.Labels[2].InlineContent)));
            Assert.Equal(new[] { 0, 1 }, Assert.Single(document.Groups).LabelIdxs);
            // The group takes the formatting of its first label.
            Assert.Same(document.Labels[0].Style, document.Labels[1].Style);
            Assert.Equal("left", document.Labels[1].Style.TextAlign);
            Assert.Equal("right", document.Labels[2].Style.TextAlign);
        }

        [Fact]
        public void UnknownPrinterTypeFallsBackToDotMatrix()
        {
            Project project = LegacyFileManager.Instance.OpenLegacyFile(Archive("Unknown printer"), null, true);

            Assert.Equal("Dot Matrix", project.Documents[0].Format.PrinterType.Name);
        }

        [Fact]
        public void ArchiveWithoutDescriptorIsRejected()
        {
            string file = Archive("Legacy TP-1", "temp.xml");

            Assert.Throws<LegacyFileProcessorException>(() => LegacyFileManager.Instance.OpenLegacyFile(file, null, true));
            Assert.Throws<LegacyFileProcessorException>(() => LegacyFileManager.Instance.OpenLegacyFile(Path.Combine(_dir, "none.pem"), null, true));
        }

        // A 4 x 2 inch label split into [A / C | B | D / E]: B spans both rows.
        private static TableMetadata Zones(string dividers)
        {
            var format = new DbBootstrap.Migration.Model.Format { Label = new DbBootstrap.Migration.Model.LabelFormat { Width = 4, Height = 2 } };
            return LegacyTableMetadataBuilder.Instance.BuildTableMetadata(format, new DbBootstrap.Migration.Model.Zone { Divider = dividers });
        }

        [Fact]
        public void SplitZoneIsDividedByItsOwnSize()
        {
            Assert.Equal(new[] { 2m, 1m, 1m }, Zones("0V50;1V50").FetchAllLeafCells().Select(c => c.Width));
        }

        [Fact]
        public void SharedEdgesSumOnlyAdjacentBorders()
        {
            TableMetadata table = Zones("0V50;1V50;0H50;3H50");
            table.RootCell.FindNodeById(0).RightBorder = 1;
            table.RootCell.FindNodeById(1).RightBorder = 1;
            table.RootCell.FindNodeById(4).LeftBorder = 2;

            CellItem[][] cells = LegacyTableMetadataConverter.Instance.ConvertTableMetadata(
                new DalnetoMetadata { Format = new Format { Unit = Unit.Inches }, Table = table }).Cells;

            Assert.Equal(1, cells[0][0].Border.RightBorder.Thickness);
            Assert.Equal(1, cells[0][1].Border.LeftBorder.Thickness);
            Assert.Equal(1, cells[1][0].Border.RightBorder.Thickness);
            Assert.Equal(2, cells[1][2].Border.LeftBorder.Thickness);
        }
    }
}
