/*
 * Bundles what is read from one legacy document: page format, an optional cell table, images,
 * fonts, series and barcodes. Table conversion reads Table and Format.Unit, so both must be set
 * before it runs.
 */
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using System.Collections.Generic;

namespace BrilaRix.Runtime.Legacy.Metadata.Model
{
    public class DalnetoMetadata
    {
        #region Props
        public Format Format
        {
            get;
            set;
        }

        public TableMetadata Table
        {
            get;
            set;
        }

        public List<ImageMetadata> Images
        {
            get;
            set;
        }

        public List<FontMetadata> Fonts
        {
            get;
            set;
        }

        public List<SeriesMetadata> Series
        {
            get;
            set;
        }

        public List<BarcodeItem> Barcodes
        {
            get;
            set;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// A document counts as template based exactly when it has a table.
        /// </summary>
        public bool IsTemplateBased()
        {
            return Table != null;
        }
        #endregion
    }
}
