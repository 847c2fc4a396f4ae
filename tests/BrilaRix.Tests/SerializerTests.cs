/*
 * Round-trips a sample project through BrilaRixSerializer as a string and as a stream, and checks
 * the "@type" type names in the JSON. It also clones a document through DocumentUtil and checks a
 * date's hour. The string and stream tests share AssertSample, so both forms are held to the same
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Serialization;
using Xunit;

namespace BrilaRix.Tests
{
    // Project files: BrilaRixSerializer writes JSON with "@type" names and reads it back.
    public class SerializerTests
    {
        /// <summary>
        /// Unlike the project-file sample, this one sets a label X, a barcode checksum type and a
        /// format gap, giving fractional and enum values a round trip.
        /// </summary>
        private static Project SampleProject()
        {
            var label = new Label
            {
                X = 1.5f,
                InlineContent = new List<ContentItem>
                {
                    new Paragraph { Content = new List<ContentItem> { new TextPart { Text = "CA-B1-2A" } } }
                },
                FloatingObjects = new List<ContentItem>
                {
                    new BarcodeItem { Symbology = BarcodeSymbology.Code128Auto, ChecksumType = ChecksumType.Mod103, Caption = "12345" }
                }
            };
            var document = new Document
            {
                Name = "Rack labels",
                Format = new Format { Name = "T50X000", Unit = Unit.Millimeters, Gap = 3 },
                Labels = new List<Label> { label }
            };
            return new Project { Name = "Sample", Documents = new List<Document> { document } };
        }

        /// <summary>
        /// Checks names, the unit enum, the 1.5 float and the content item types. The checksum type
        /// and gap are not asserted.
        /// </summary>
        private static void AssertSample(Project project)
        {
            Assert.Equal("Sample", project.Name);
            var document = Assert.Single(project.Documents);
            Assert.Equal("Rack labels", document.Name);
            Assert.Equal("T50X000", document.Format.Name);
            Assert.Equal(Unit.Millimeters, document.Format.Unit);
            var label = Assert.Single(document.Labels);
            Assert.Equal(1.5f, label.X);
            var paragraph = Assert.IsType<Paragraph>(Assert.Single(label.InlineContent));
            Assert.Equal("CA-B1-2A", Assert.IsType<TextPart>(Assert.Single(paragraph.Content)).Text);
            var barcode = Assert.IsType<BarcodeItem>(Assert.Single(label.FloatingObjects));
            Assert.Equal(BarcodeSymbology.Code128Auto, barcode.Symbology);
            Assert.Equal("12345", barcode.Caption);
        }

        [Fact]
        public void ProjectSurvivesRoundTrip()
        {
            var serializer = new BrilaRixSerializer();

            string json = serializer.Serialize(SampleProject());

            // Type names appear as "@type" values in kebab case, for example "text-part", and the
            // test checks that "$type" never appears.
            Assert.Contains("\"@type\":\"project\"", json);
            Assert.Contains("\"@type\":\"text-part\"", json);
            Assert.DoesNotContain("$type", json);
            AssertSample(serializer.Deserialize<Project>(json));
        }

        [Fact]
        public void StreamFormLeavesTheStreamOpenForReading()
        {
            var serializer = new BrilaRixSerializer();
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(SampleProject(), stream);
                // 0xEF would be the first byte of a UTF-8 byte order mark, so the stream must
                // start straight with the JSON.
                Assert.NotEqual(0xEF, stream.GetBuffer()[0]);
                // Rewinding and reading the same stream works only if Serialize left it open.
                stream.Position = 0;
                AssertSample(serializer.Deserialize<Project>(stream));
            }
        }

        [Fact]
        public void DocumentCloneGoesThroughTheSerializer()
        {
            var original = SampleProject().Documents[0];

            var clone = DocumentUtil.GetInstance().Clone(original);

            // The clone's labels are new objects that carry the same text, so the clone is a deep
            // copy rather than shared references.
            Assert.NotSame(original.Labels[0], clone.Labels[0]);
            Assert.Equal("CA-B1-2A", ((TextPart)((Paragraph)clone.Labels[0].InlineContent[0]).Content[0]).Text);
        }

        [Fact]
        public void AfternoonDateKeepsItsHour()
        {
            var serializer = new BrilaRixSerializer();

            // 15:30 must come back as hour 15, not as a 12-hour 3.
            var item = serializer.Deserialize<DateItem>(serializer.Serialize(new DateItem { Date = new DateTime(2024, 5, 1, 15, 30, 0) }));

            Assert.Equal(new DateTime(2024, 5, 1, 15, 30, 0), item.Date);
        }
    }
}
