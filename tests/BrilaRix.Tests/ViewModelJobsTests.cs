/*
 * Checks, without a user interface, helper classes that the view models call: each test builds its
 * inputs, calls one helper and asserts on the result. Most tests share no state. The wizard-data
 * test, however, points the EMContext singleton at the Resources/Wizards folder beside the test
 * binaries and leaves it set. The session test repeats the smart import's JSON settings to check
 * how the password is stored and restored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BrilaRix.CommonUtils;
using BrilaRix.Controls.Wizards.DatabaseImport;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Preview.Listeners;
using BrilaRix.ViewModel;
using Xunit;
using Label = BrilaRix.Model.Label;
using DatabaseProvider = BrilaRix.Model.Wizard.DatabaseProvider;

namespace BrilaRix.Tests
{
    // Logic the view models rest on that runs without WPF: the barcode captions a smart import
    // accepts, the change notifications behind the series preview, the wizard data, the
    // print-alignment page, the inputs asked for before printing, the style of a decoration and the
    // page route of the database imports.
    public class ViewModelJobsTests
    {
        private static bool Valid(BarcodeSymbology symbology, string caption)
        {
            // As the smart import checks a value: the mask must match the whole value.
            string mask = BarcodeValidator.GetCodeMask(symbology).TrimStart('^').TrimEnd('$');
            // The mask's own anchors are trimmed and put back, so it must match the whole caption
            // whether or not it had anchors, and a partial match fails.
            return new Regex("^" + mask + "$").IsMatch(caption);
        }

        [Fact]
        public void BarcodeCaptionsAreCheckedPerSymbology()
        {
            // EAN-13 accepts 12 or 13 digits but not 11 digits or a letter. Code 39 accepts upper
            // case and the listed symbols but not lower case. Code 128C accepts an even number of
            // digits.
            Assert.True(Valid(BarcodeSymbology.EanJan13, "590123412345"));
            Assert.True(Valid(BarcodeSymbology.EanJan13, "5901234123457"));
            Assert.False(Valid(BarcodeSymbology.EanJan13, "59012341234"));
            Assert.False(Valid(BarcodeSymbology.EanJan13, "59012341234X"));
            Assert.True(Valid(BarcodeSymbology.Code39, "ABC-123 $/+%"));
            Assert.False(Valid(BarcodeSymbology.Code39, "abc"));
            Assert.True(Valid(BarcodeSymbology.Code128C, "123456"));
            Assert.False(Valid(BarcodeSymbology.Code128C, "12345"));
            Assert.True(Valid(BarcodeSymbology.QrCode, "any text\nover lines"));
            // Only checks that UPC-A has some tooltip text.
            Assert.False(string.IsNullOrEmpty(BarcodeValidator.GetCodeToolTip(BarcodeSymbology.UpcA)));
        }

        [Fact]
        public void SeriesListenerReportsChangesOfItsPartsAndNewParts()
        {
            var series = new Series { Parts = new ObservableCollection<SeriesPart>() };
            var part = new SeriesPart { Start = "1" };
            series.Parts.Add(part);
            var changes = new List<string>();
            // Only changes raised before the using block ends are recorded.
            using (PropertyChangedListener listener = PropertyChangedListener.Create(series))
            {
                listener.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

                part.Start = "5";
                var added = new SeriesPart();
                series.Parts.Add(added);
                added.Start = "A";
                series.Parts.Remove(part);
                part.Start = "9";
            }

            // A change to a part is reported as Parts.Start, and an addition or removal as Parts.
            // The change to the added part shows that new parts are followed. The last change,
            // made to the removed part, is not reported, so removed parts are no longer followed.
            Assert.Equal(new[] { "Parts.Start", "Parts", "Parts.Start", "Parts" }, changes);
        }

        [Fact]
        public void ShippedWizardDataHasWhatTheWizardsLookFor()
        {
            EMContext context = EMContext.Instance;
            // EMContext is a shared singleton, so this folder stays set for any later test that
            // uses it.
            context.DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Wizards");

            foreach (string market in new[] { "datacenterkey", "networkkey", "panelshopkey", "constructionkey", "panelshoptemplateskey" })
                Assert.Contains(context.Wizards, w => w.MarketKey == market);
            Assert.Contains(context.Wizards, w => w.ApplicationKey == "safetysignskey");
            // Every shipped wizard's first response set must hold 1 at condition index 1.
            Assert.All(context.Wizards, w => Assert.Equal(1, w.ResponseSets[0].Conditions[1]));
            Assert.NotEmpty(context.Pipemarker.Categories);
            Assert.NotEmpty(context.Safety.Categories[0].Labels[0].Legends);
            Assert.False(context.SafetyExt.Configures[0].PreprintedHeader);
        }

        [Fact]
        public void AlignmentPageOutlinesTheLabelsOfTheMode()
        {
            var format = new Format { Page = new Page { Layout = new Layout { Rows = 2, Columns = 3 } } };
            // The layout is 2 rows by 3 columns, so the six labels run row by row with indexes 0
            // to 5.
            var builder = new AlignLabelsBuilder { Format = format, AlignMode = AlignMode.OneRow };

            // This overload takes its mode and format from the builder's properties. Labels
            // outlined for alignment have a Border; all others keep it null.
            List<Label> labels = builder.GetLabels(true);

            Assert.Equal(6, labels.Count);
            Assert.Equal(new[] { true, true, true, false, false, false }, labels.Select(l => l.Border != null).ToArray());
            // In one-column mode the outlined labels are 0 and 3, the first cell of each row.
            Assert.Equal(new[] { true, false, false, true, false, false },
                builder.GetLabels(AlignMode.OneColumn, format).Select(l => l.Border != null).ToArray());
            Assert.Single(builder.GetLabels(AlignMode.OneLabel, format), l => l.Border != null);
        }

        [Fact]
        public void InputsAreCollectedFromFloatingObjectsAndParagraphs()
        {
            var floating = new InputItem { Value = "serial" };
            var inline = new InputItem { Value = "name" };
            var document = new Document
            {
                Labels = new List<Label>
                {
                    new Label { FloatingObjects = new List<ContentItem> { new TextboxItem(), floating } },
                    new Label { InlineContent = new List<ContentItem> { new Paragraph { Content = new List<ContentItem> { new TextPart(), inline } } } }
                }
            };

            var collector = new InputDataCollector(document);
            // The collector is given the document in both the constructor and Collect.
            collector.Collect(document);

            Assert.Equal(2, collector.Data.Count);
            InputData first = collector.Data[0];
            // The floating input sits at index 1 of label 0 because the textbox comes before it;
            // no paragraph index is checked for floating objects.
            Assert.Equal((0, 1, false, "serial"), (first.LabelIndex, first.ObjectIndex, first.Inline, (string)first.Data));
            InputData second = collector.Data[1];
            // The inline input is found at label 1, paragraph 0, object 1, and Item is the same
            // instance, not a copy.
            Assert.Equal((1, 0, 1, true, "name"), (second.LabelIndex, second.ParagraphIndex, second.ObjectIndex, second.Inline, (string)second.Data));
            Assert.Same(inline, second.Item);
        }

        [Fact]
        public void DecorationGivesTheTextStyle()
        {
            var decoration = new Decoration
            {
                Font = new Font { Name = "Arial", Size = 10, Color = unchecked((int)0xFF112233), Bold = true, Underline = true, Strikethrough = true, Uppercase = true }
            };

            Style style = DecorationUtils.GenerateStyleFromDecoration(decoration);

            Assert.Equal("Arial", style.FontFamily);
            Assert.Equal(10f, style.FontSize);
            Assert.Equal("#112233", style.Color);
            Assert.Equal("bold", style.FontWeight);
            // No italic is set, so FontStyle is "normal".
            Assert.Equal("normal", style.FontStyle);
            Assert.Equal("underline line-through", style.TextDecoration);
            Assert.Equal("uppercase", style.TextTransform);
        }
    

        [Fact]
        public void DatabaseImportNextPageFollowsTheQueryTypeChosen()
        {
            // SQL Server and Oracle: server, query type, hand-written query, tables, joins, mapping, options.
            Assert.Equal(3, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(1, DatabaseProvider.Oracle, true));
            // Numbering the listed pages 0 to 6, from the query type page (1) false leads to the
            // hand-written query (2) and true to the tables (3). Page 2 goes on to mapping (5),
            // skipping tables and joins.
            Assert.Equal(2, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(1, DatabaseProvider.SqlServer, false));
            Assert.Equal(5, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(2, DatabaseProvider.SqlServer, false));
            Assert.Equal(4, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(3, DatabaseProvider.SqlServer, true));
            // Access has no server page, so its route starts one page earlier.
            Assert.Equal(2, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(0, DatabaseProvider.Access, true));
            // For Access, page 1 is the hand-written query, so false from there goes to mapping at
            // 4.
            Assert.Equal(4, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(1, DatabaseProvider.Access, false));
            // The first page of SQL Server has no route of its own: the wizard goes on in page order.
            Assert.Equal(0, DatabaseImportWizardNavigation.GetDatabaseImportNextPage(0, DatabaseProvider.SqlServer, true));
        }

        [Fact]
        public void SmartImportSettingTheSameImageAgainKeepsItsBlobPath()
        {
            var document = new Document { RuntimeId = "doc" };
            string id = DocumentUtil.GetInstance().AddImage(document, new byte[] { 1, 2, 3 });

            // Setting the same bytes under the existing id returns that id instead of a new one.
            Assert.Equal(id, DocumentUtil.GetInstance().SetImage(document, new byte[] { 1, 2, 3 }, id));
            // The stored path is built from the document's RuntimeId and the image id.
            Assert.Equal("document://images/doc/" + id, document.BlobStore[id]);
        }

        [Fact]
        public void SmartImportSessionKeepsTheDatabasePasswordOnlyEncrypted()
        {
            // As SaveSmartImportSession and LoadSmartImportSession write and read the session file.
            var settings = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto };
            var saved = new SmartImportSession { DataSource = new DatabaseDataSource { Server = "db", UserName = "sa", Password = "S3cret!" } };

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(saved, settings);

            // The plain password must not appear anywhere in the JSON, yet it must be restored
            // after deserialising.
            Assert.DoesNotContain("S3cret!", json);
            var session = Newtonsoft.Json.JsonConvert.DeserializeObject<SmartImportSession>(json, settings);
            Assert.Equal("S3cret!", ((DatabaseDataSource)session.DataSource).Password);
        }
    }
}
