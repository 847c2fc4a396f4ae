// Stand-in for the IDAutomation linear barcode control's option enums (Symbologies, Resolutions;
// this is not the real library): only the values 004's LinearBarcodeGenerator uses.
namespace IDAutomation.Windows.Forms.LinearBarCode
{
    /// <summary>The one-dimensional symbologies the control draws (see Barcode.SymbologyID).</summary>
    public enum Symbologies
    {
        CODE128,
        CODABAR,
        CODE39,
        CODE39Extended,
        CODE93,
        CODE93Extended,
        /// <summary>Interleaved 2 of 5.</summary>
        ITF,
        /// <summary>GS1-128: Code 128 with FNC1 first; brackets round the application identifiers are dropped.</summary>
        EAN128UCCITF14,
        /// <summary>MSI Plessey.</summary>
        MSI,
        EAN8,
        EAN13,
        UPCE,
        UPCA
    }

    /// <summary>How the control chooses the pixels per centimetre of its picture.</summary>
    public enum Resolutions
    {
        /// <summary>The picture is drawn at ResolutionCustomDPI dots per inch.</summary>
        CustomDPI
    }
}
