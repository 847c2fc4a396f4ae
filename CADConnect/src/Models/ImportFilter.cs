/*
 * Holds the import choices: which kinds of text entity to include, the layers, the sort and
 * positional modes, and row and column factors. ImportFilterSerializer stores it as JSON but
 * leaves Layers out.
 */
using CADConnect.Enums;
using System.Collections.Generic;

namespace CADConnect.Models
{
    public class ImportFilter
    {
        public bool IncludeSingleLineText { get; set; }
        public bool IncludeBlockText { get; set; }
        public bool IncludeBlockAttributes { get; set; }
        public bool IncludeMultiLineText { get; set; }
        public List<string> Layers { get; set; }
        public TextSortMode SortMode {  get; set; }
        public PositionalMode SelectedPositionalMode { get; set; }
        public double RowFactor { get; set; }
        public double ColumnFactor { get; set; }
    }
}
