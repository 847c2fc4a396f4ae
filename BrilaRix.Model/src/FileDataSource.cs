using BrilaRix.Model.DB;
using System.Collections.Generic;

namespace BrilaRix.Model
{
    public class FileDataSource : SmartImportDataSource
    {
        public FileDBEnum FileType { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// Row and column bounds; a null LastRow or LastColumn leaves that range open-ended.
        /// </summary>
        public int FirstRow { get; set; } // Starting row for data.
        public int? LastRow { get; set; } // Optional ending row for data.
        public int FirstColumn { get; set; } // Column for the values.
        public int? LastColumn { get; set; } // Optional ending column.
        /// <summary>
        /// Stored as a number; OtherDelimiter carries a custom separator as text.
        /// </summary>
        public int? Delimiter { get; set; }
        public string OtherDelimiter { get; set; } // Custom delimiter.

        // PDF-specific options.
        public List<int> TableIndexes { get; set; } // Selected tables.

        // Specifies the row to be used as the header (optional)
        public int? HeaderRow { get; set; } // Row index for header (if available)
    }
}
