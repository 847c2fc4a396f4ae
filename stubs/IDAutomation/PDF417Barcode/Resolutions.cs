// Stand-in for the IDAutomation PDF417 control's Resolutions enum (this is not the real library):
// only the value 004's Pdf417Barcode generator uses.
namespace IDAutomation.Windows.Forms.PDF417Barcode
{
    /// <summary>How the control chooses the pixels per centimetre of its picture.</summary>
    public enum Resolutions
    {
        /// <summary>The picture is drawn at ResolutionCustomDPI dots per inch.</summary>
        CustomDPI
    }
}
