// Stand-in for the IDAutomation QR Code control's Resolutions enum (this is not the real library):
// only the value 004's QrCodeGenerator uses.
namespace IDAutomation.Windows.Forms.QRCodeBarcode
{
    /// <summary>How the control chooses the pixels per centimetre of its picture.</summary>
    public enum Resolutions
    {
        /// <summary>The picture is drawn at ResolutionCustomDPI dots per inch.</summary>
        CustomDPI
    }
}
