/*
 * Singleton that picks a command builder for a printer. It first takes an exact name from
 * BuilderMap, then Epson TM-C3500 or CW-C6500 names, then MP Epson drivers, and returns null when
 * nothing fits.
 */
using System;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc.Printer
{
    public class PrintCommandBuilderFactory
    {
        protected static PrintCommandBuilderFactory Instance = new PrintCommandBuilderFactory();

        public static PrintCommandBuilderFactory GetInstance()
        {
            return Instance;
        }

        protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();

        /// <summary>
        /// Keys are compared exactly and case-sensitively against the printer name.
        /// </summary>
        protected Dictionary<string, Type> BuilderMap = new Dictionary<string, Type>
        {
            { "Dalneto TDP43HE", typeof(Tspl2CommandBuilder) },
            { "Dalneto TDP43ME", typeof(EzplCommandBuilder) },
            { "Dalneto TDP46HE", typeof(Tspl2CommandBuilder) },
        };

        protected PrintCommandBuilderFactory()
        {
        }

        public IPrintCommandBuilder CreateBuilder(PrinterInfo printerInfo)
        {
            // The name stored in the DevMode takes precedence; PrinterInfo's name is used only
            // when that is blank.
            string printerName = PrinterUtil.GetPrinterName(printerInfo.DevMode);
            if (string.IsNullOrWhiteSpace(printerName))
            {
                printerName = printerInfo.PrinterName;
            }

            if (BuilderMap.TryGetValue(printerName, out var type))
            {
                // Each call creates a new builder through the type's parameterless constructor.
                return (IPrintCommandBuilder) type.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
            }

            var upperCaseName = printerName.ToUpper();
            // && binds tighter than ||, so TM-C3500 also requires EPSON, while CW-C6500 alone is
            // enough. Both checks ignore case.
            if (upperCaseName.Contains("EPSON") && upperCaseName.Contains("TM-C3500") ||
                upperCaseName.Contains("CW-C6500"))
            {
                return new EpdiCommandBuilder(upperCaseName);
            }

            if (PrinterUtil.IsMpEpsonDriver(printerInfo.DevMode))
            {
                return new MpCommandBuilder();
            }
            // Callers must handle null when no builder matches.
            return null;
        }
    }
}
