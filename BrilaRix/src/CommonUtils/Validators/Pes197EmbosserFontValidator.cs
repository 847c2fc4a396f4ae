/*
 * Fits the PES 197 embosser into the EmbosserFontValidator base by returning the Pes197FontChars
 * setting as its pattern and a printer type name for display.
 */
using BrilaRix.Properties;

namespace BrilaRix.CommonUtils.Validators
{
    internal class Pes197EmbosserFontValidator : EmbosserFontValidator
    {
        protected override string GetPattern()
        {
            return Properties.Settings.Default.Pes197FontChars;
        }


        protected override string GetPrinterType()
        {
            return "PES 197 / PES 197E";
        }
    }
}
