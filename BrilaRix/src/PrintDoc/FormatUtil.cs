/*
 * Classifies a label format by the names of its media type and printer type using fixed name
 * lists, and decides whether a printer switch is allowed. GetInstance returns one shared instance.
 */
using System;
using System.Linq;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc
{
    public class FormatUtil
    {
        protected static string[] ContinuousMediaTypes = new string[]
                                                         {
                                                             "Continuous Tape",
                                                             "Continuous Paper",
                                                             "Black Mark Continuous Paper",
                                                         };

        protected static FormatUtil Instance = new FormatUtil();

        public static FormatUtil GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// A null MediaType gives false, and the name must match one of the three continuous names
        /// exactly.
        /// </summary>
        public bool IsContinuousTape(Format format)
        {
            if (format.MediaType != null && ContinuousMediaTypes.Contains(format.MediaType.Name))
            {
                return true;
            }

            return false;
        }

        public bool IsContinuousHeatShrink(Format format)
        {
            return (format.MediaType != null && string.Equals(format.MediaType.Name, "Heat Shrink"));
        }

        /// <summary>
        /// Uses the same name test as IsContinuousHeatShrink, but also requires a positive gap.
        /// </summary>
        public bool IsGapHeatShrink(Format format)
        {
            return (format.MediaType != null && string.Equals(format.MediaType.Name, "Heat Shrink") && format.Gap > 0);
        }

        public bool IsContinuousSelfLam(Format format)
        {
            return (format.MediaType != null && string.Equals(format.MediaType.Name, "Self-Laminating"));
        }

        /// <summary>
        /// Gap length is supported for every format that is not continuous tape, including a format
        /// with no media type.
        /// </summary>
        public bool IsSupportGapLength(Format format)
        {
            return !IsContinuousTape(format);
        }

        /// <summary>
        /// Unlike the media checks, a null format or null printer type gives false here.
        /// </summary>
        public bool IsPortableThermal(Format format)
        {
            return (format != null
                    && format.PrinterType != null
                    && string.Equals(format.PrinterType.Name, "Portable Thermal"));
        }

        /// <summary>
        /// Expects format and PrinterType to be set, since the name is read directly. Returns true
        /// for the four thermal names only.
        /// </summary>
        public bool IsDalnetoPrinter(Format format)
        {
            switch (format.PrinterType.Name)
            {
                case "Portable Thermal":
                case "Thermal":
                case "Thermal (Continuous Tape)":
                case "Two-Sided Thermal Printer":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The switch is allowed when both names are in the two-name list or both are outside it.
        /// Moving from a listed printer to an unlisted one, or back, gives false, and a null name
        /// counts as unlisted.
        /// </summary>
        public bool ValidateSwitchFormat(string newPrinterName, string currentPrinterName)
        {
            var printerNames = new System.Collections.Generic.List<String>() { "PES 197 / PES 197E", "PES 400" };

            var inPrintersNames = printerNames.Contains(newPrinterName) && printerNames.Contains(currentPrinterName);
            var notInPrintersNames = !printerNames.Contains(newPrinterName) && !printerNames.Contains(currentPrinterName);

            return notInPrintersNames || inPrintersNames;
        }
    }
}
