/*
 * Tests the two text loaders against drawings built with the Drawing helper. CADDataLoader reads
 * the layers and the text of the active drawing, and CADDataLoaderSelection reads only the implied
 * selection. An ImportFilter chooses which text kinds and layers count and how the result is
 * sorted. The Theory sends one four-text selection through each sort mode.
 */
using CADConnect.Enums;
using CADConnect.Implementations;
using CADConnect.Models;
using System.Collections.Generic;
using Xunit;

namespace CADConnect.Tests
{
    public class CADDataLoaderTests
    {
        /// <summary>
        /// Turns all four text kinds on, so each test switches off only the kinds it wants left
        /// out.
        /// </summary>
        private static ImportFilter Filter(TextSortMode sortMode, params string[] layers)
        {
            return new ImportFilter
            {
                IncludeSingleLineText = true,
                IncludeMultiLineText = true,
                IncludeBlockText = true,
                IncludeBlockAttributes = true,
                Layers = new List<string>(layers),
                SortMode = sortMode
            };
        }

        [Fact]
        public void GetLayers_ReadsTheLayersOfTheActiveDrawing()
        {
            var drawing = new Drawing();
            drawing.AddLayer("Walls");
            drawing.AddLayer("Doors");

            // Layer 0 comes first, followed by the added layers in the order they were created.
            Assert.Equal(new[] { "0", "Walls", "Doors" }, new CADDataLoader().GetLayers());
        }

        [Fact]
        public void GetText_ReadsTheIncludedKindsOnTheCheckedLayers()
        {
            var drawing = new Drawing();
            drawing.AddLayer("L1");
            drawing.AddLayer("L2");
            drawing.AddText("single", 50, 0, "L1");
            drawing.AddMText("multi", 60, 0, "L1");
            drawing.AddBlock("B", "inblock", 1, 1, 100, 100, "attr", "L1");
            drawing.AddText("other layer", 0, 0, "L2");
            var loader = new CADDataLoader();

            // All four kinds on L1 come back in alphabetical order, including the attribute and
            // the text inside block B; the text on L2 is left out.
            Assert.Equal(new[] { "attr", "inblock", "multi", "single" }, loader.GetText(Filter(TextSortMode.Alphabetic, "L1")));

            var filter = Filter(TextSortMode.Alphabetic, "L1");
            filter.IncludeSingleLineText = false;
            filter.IncludeBlockText = false;
            // With single-line and block text switched off, only the attribute and the MText
            // remain.
            Assert.Equal(new[] { "attr", "multi" }, loader.GetText(filter));

            // A block's text lies where the block is inserted: (101, 101), right of "single".
            filter = Filter(TextSortMode.Positional, "L1");
            filter.IncludeMultiLineText = false;
            filter.IncludeBlockAttributes = false;
            filter.SelectedPositionalMode = PositionalMode.ByRow;
            Assert.Equal(new[] { "single", "inblock" }, loader.GetText(filter));
        }

        /// <summary>
        /// Texts B (10,0), a (0,10), c (0,0) and d (5,0.5) are selected in the order d, c, a, B.
        /// Alphabetic ignores case, TimeStamp follows creation order, and OrderSelected follows the
        /// selection order. With factor 0, ByRow orders by x and then y, and ByColumn by y and then
        /// x. With factor 1, both modes put c, d and B (y near 0) first by x, then a.
        /// </summary>
        [Theory]
        [InlineData(TextSortMode.Alphabetic, PositionalMode.ByRow, 0, "a B c d")]
        [InlineData(TextSortMode.TimeStamp, PositionalMode.ByRow, 0, "B a c d")]
        [InlineData(TextSortMode.OrderSelected, PositionalMode.ByRow, 0, "d c a B")]
        [InlineData(TextSortMode.Positional, PositionalMode.ByRow, 0, "c a d B")]
        [InlineData(TextSortMode.Positional, PositionalMode.ByColumn, 0, "c B d a")]
        [InlineData(TextSortMode.Positional, PositionalMode.ByRow, 1, "c d B a")]
        [InlineData(TextSortMode.Positional, PositionalMode.ByColumn, 1, "c d B a")]
        public void GetText_OfTheSelection_SortsInEachMode(TextSortMode sortMode, PositionalMode positionalMode, double factor, string expected)
        {
            var drawing = new Drawing();
            var b = drawing.AddText("B", 10, 0);
            var a = drawing.AddText("a", 0, 10);
            var c = drawing.AddText("c", 0, 0);
            var d = drawing.AddText("d", 5, 0.5);
            drawing.AddText("not selected", 20, 20);
            // Only these four are selected; the text at (20,20) must not appear.
            drawing.Document.Editor.SetImpliedSelection(new[] { d, c, a, b });
            var filter = Filter(sortMode, "0");
            filter.SelectedPositionalMode = positionalMode;
            filter.RowFactor = factor;
            filter.ColumnFactor = factor;

            // CADDataLoaderSelection reads only the implied selection and applies the filter's
            // sort settings.
            var texts = new CADDataLoaderSelection().GetText(filter);

            Assert.Equal(expected.Split(' '), texts);
        }
    }
}
