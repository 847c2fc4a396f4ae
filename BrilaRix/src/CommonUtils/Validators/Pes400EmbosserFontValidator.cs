/*
 * Fits the PES 400 embosser into the EmbosserFontValidator base by returning the Pes400FontChars
 * setting as its pattern and a printer type name for display.
 */
using BrilaRix.Properties;

namespace BrilaRix.CommonUtils.Validators
{
    internal class Pes400EmbosserFontValidator : EmbosserFontValidator
    {
        protected override string GetPattern()
        {
            return Properties.Settings.Default.Pes400FontChars;
        }

        protected override string GetPrinterType()
        {
            return "PES 400";

        }
    }
}
