using System.Collections.Generic;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Features
{
    /// <summary>
    /// The project built by a smart import and the values that could not be placed.
    /// </summary>
    public class SmartImportResult
    {
        public Project Project { get; set; }

        public List<(string Value, BarcodeSymbology Symbology)> InvalidBarcodes { get; set; }

        public List<string> InvalidImages { get; set; }
    }
}
