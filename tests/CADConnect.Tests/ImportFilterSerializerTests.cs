/*
 * Tests that ImportFilterSerializer.Save followed by Load brings back every option of an
 * ImportFilter except Layers.
 */
using CADConnect.Enums;
using CADConnect.Models;
using CADConnect.Utils;
using System.Collections.Generic;
using Xunit;

namespace CADConnect.Tests
{
    public class ImportFilterSerializerTests
    {
        [Fact]
        public void SavedOptions_LoadBack_WithoutTheLayers()
        {
            // Save and Load take no path; Load reads back what Save stored.
            ImportFilterSerializer.Save(new ImportFilter
            {
                IncludeSingleLineText = true,
                IncludeBlockText = false,
                IncludeBlockAttributes = true,
                IncludeMultiLineText = false,
                Layers = new List<string> { "L1" },
                SortMode = TextSortMode.Positional,
                SelectedPositionalMode = PositionalMode.ByRow,
                RowFactor = 1.5,
                ColumnFactor = 2
            });

            ImportFilter loaded = ImportFilterSerializer.Load();

            Assert.True(loaded.IncludeSingleLineText);
            Assert.False(loaded.IncludeBlockText);
            Assert.True(loaded.IncludeBlockAttributes);
            Assert.False(loaded.IncludeMultiLineText);
            // L1 was saved, yet Layers comes back null, so the layer choice is not carried across.
            Assert.Null(loaded.Layers);
            Assert.Equal(TextSortMode.Positional, loaded.SortMode);
            Assert.Equal(PositionalMode.ByRow, loaded.SelectedPositionalMode);
            // The factors keep their fractional part: 1.5 comes back as 1.5.
            Assert.Equal(1.5, loaded.RowFactor);
            Assert.Equal(2, loaded.ColumnFactor);
        }
    }
}
