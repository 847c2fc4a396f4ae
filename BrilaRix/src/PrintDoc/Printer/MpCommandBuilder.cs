/*
 * Sets the page size for printers with an Epson MP driver. It does this through PrinterUtil calls
 * on the DevMode rather than through a text command. The paper ID is shared through the builder's
 * Context, so a later command built with the same Context skips the cassette width probe.
 */
using System;
using DevExpress.Mvvm.Native;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc.Printer
{
    using BrilaRix.Resources.Localization.Messages;

    public class MpCommandBuilder : PrintCommandBuilderBase
    {
        private const string PaperIdKey = "mp.paperId";

        private class MpCommand : IPrinterCommand
        {
            protected MpCommandBuilder Builder;
            protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();

            public MpCommand(MpCommandBuilder builder)
            {
                Builder = builder;
            }

            /// <summary>
            /// Turns a cassette width result of zero or below into a localized message. -2 and -3
            /// share one message, and any other value gets the no-cassette-detected text.
            /// </summary>
            public string MpExceptionCassetteWidth2String(Int32 tempCassetteWidth)
            {
                var res = new ResultWrapper<object[]>();
                res.Value = new object[2];

                if (tempCassetteWidth == 0)
                {
                    res.ErrorText = Resources.MPPrinterTypeNotFound;
                }
                else if (tempCassetteWidth == -1)
                {
                    res.ErrorText = Resources.MPNoCassetteLoaded;
                }
                else if (tempCassetteWidth == -2)
                {
                    res.ErrorText = Resources.MPPrintingAborted;
                }
                else if (tempCassetteWidth == -3)
                {
                    res.ErrorText = Resources.MPPrintingAborted;
                }
                else
                {
                    res.ErrorText = Resources.MPNoCassetteDetected;
                }

                return res.ErrorText;
            }

            public void Apply(PrinterInfo printerInfo)
            {
                int ret = 0;
                object paperIdValue;
                // SetContext must have been called first, since Context is read here. The probe
                // runs only when Context has no paper ID yet.
                if (!Builder.Context.TryGetValue(PaperIdKey, out paperIdValue))
                {
                    const short paperId = unchecked ((short) -1);
                    // A result of zero or below is a failure code, reported through
                    // MpExceptionCassetteWidth2String.
                    ret = PrinterUtil.GetCassetteTapeWidth(printerInfo.PrinterName,
                        printerInfo.DevMode, Builder.Units, Builder.PageSize, paperId);
                    // Stored as a boxed short because the cast below unboxes a short; a Context
                    // value of any other type throws InvalidCastException.
                    paperIdValue = paperId;
                    if (ret <= 0)
                    {
                        throw new InvalidOperationException(MpExceptionCassetteWidth2String(ret));
                    }
                }

                if (!PrinterUtil.MpSetPageSize(printerInfo.PrinterName, printerInfo.DevMode, Builder.Units,
                    Builder.PageSize, (short) paperIdValue))
                {
                    throw new InvalidOperationException("Unable to set page size");
                }

                // Stores the DevMode's paper size for the next command that shares this Context.
                Builder.Context[PaperIdKey] = (short) printerInfo.DevModeW.PaperSize;
            }

            public bool ProcessorShouldNotSetPageSize()
            {
                // True, because the page size is already set here through MpSetPageSize.
                return true;
            }
        }


        public override IPrinterCommand GetNativeCommand()
        {
            return new MpCommand(this);
        }
    }
}
