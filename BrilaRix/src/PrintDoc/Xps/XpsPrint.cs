using System;
using System.Printing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace BrilaRix.PrintDoc.Xps
{
    public class XpsPrint
    {
        /// <summary>
        /// Print job is success.
        /// </summary>
        public const int XpsJobSuccess = 0;

        /// <summary>
        /// Unknown error occurs during print job.
        /// </summary>
        public const int XpsJobUnknownError = -1;

        /// <summary>
        /// XPSPrint method was not found.
        /// </summary>
        public const int XpsJobIsNotSupported = 2;

        /// <summary>
        /// Unknown error ocurs during print job.
        /// </summary>
        public const int XpsJobRuntimeError = 1;

        /// <summary>
        ///     Prints XPS document.
        /// </summary>
        /// <param name="docName">Document name.</param>
        /// <param name="xpsFilePath">XPS Document path.</param>
        /// <param name="printerName">Printer name.</param>
        /// <param name="printTicket">Print ticket.</param>
        /// <returns>Print job success status.</returns>
        public int Print(string docName, string xpsFilePath, string printerName, PrintTicket printTicket)
        {
            // A start of -1 with 0 pages means no page range, so the whole document prints.
            return Print(docName, xpsFilePath, printerName, printTicket, -1, 0);
        }

        public int Print(
            string docName, string xpsFilePath, string printerName, PrintTicket printTicket,
            int startingFromPage, int pagesToPrint)
        {
            IXpsOMObjectFactory xpsOMObjectFactory = null;

            try
            {
                // Creating the object factory fails with COMException when the XPS object model is
                // not available on the system.
                xpsOMObjectFactory = new XpsOMObjectFactory();
            }
            catch (COMException)
            {
                return XpsJobIsNotSupported;
            }

            int printResult = XpsJobUnknownError;

            IXpsOMPackage package = null;
            try
            {
                package = xpsOMObjectFactory.CreatePackageFromFile(xpsFilePath, false);

                using (ManualResetEvent mr = new ManualResetEvent(false))
                {
                    // Create the print job
                    IXpsPrintJob printJob;
                    IXpsPrintJobStream jobStream;
                    IXpsPrintJobStream jobPrintTicketStream;

                    byte[] pageRange = null;
                    int pageRangeSize = 0;

                    // A page range is built only for a non-negative start and a positive page
                    // count.
                    if (startingFromPage >= 0 && pagesToPrint > 0)
                    {
                        int startIndex = Math.Max(0, startingFromPage);
                        int endIndex = startingFromPage + pagesToPrint;

                        // One flag per page index up to endIndex. Example: start 2 with 3 pages
                        // sets indexes 2, 3 and 4 to 1 in a six-byte array.
                        pageRange = new byte[endIndex + 1];
                        for (int i = 0; i <= endIndex; i++)
                        {
                            byte selected = (i >= startIndex && i < endIndex) ? (byte) 1 : (byte) 0;
                            pageRange[i] = selected;
                        }

                        pageRangeSize = pageRange.Length;
                    }

                    // A non-negative HRESULT means the job started. On failure the result stays
                    // XpsJobUnknownError.
                    if (NativeMethods.StartXpsPrintJob(printerName, docName, null, IntPtr.Zero, mr.SafeWaitHandle, pageRange,
                            pageRangeSize, out printJob, out jobStream, out jobPrintTicketStream) >=
                        0)
                    {
                        byte[] printTicketData = printTicket.GetXmlStream().ToArray();
                        // Send the updated print ticket to the print job output ticket stream.
                        jobPrintTicketStream.Write(printTicketData, (uint) printTicketData.Length, out _);
                        // The ticket stream is written and closed before the document stream,
                        // following the order the job streams are opened for.
                        jobPrintTicketStream.Close();

                        package.WriteToStream(jobStream, false);
                        jobStream.Close();
                        // Blocks until the print job signals the event, so this call is
                        // synchronous. A job the spooler cancelled or failed is a runtime error.
                        mr.WaitOne();
                        printJob.GetJobStatus(out XpsJobStatus jobStatus);
                        printResult = jobStatus.Completion == XpsJobCompletion.Completed ? XpsJobSuccess : XpsJobRuntimeError;
                    }
                }
            }
            catch (COMException)
            {
                printResult = XpsJobIsNotSupported;
            }
            catch (DllNotFoundException)
            {
                printResult = XpsJobIsNotSupported;
            }
            catch (EntryPointNotFoundException)
            {
                printResult = XpsJobIsNotSupported;
            }

            // The package COM object is released on every path, including caught failures.
            if (package != null)
            {
                Marshal.FinalReleaseComObject(package);
                package = null;
            }

            return printResult;
        }
    }
}
