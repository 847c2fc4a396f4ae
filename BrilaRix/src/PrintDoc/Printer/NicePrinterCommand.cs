/*
 * Wraps a finished printer command string and, when applied, passes it to
 * PrinterUtil.SetPrinterCommand for the given printer.
 */
using System.Drawing.Printing;
using BrilaRix.Model;
using BrilaRix.Resources.Localization.Messages;

namespace BrilaRix.PrintDoc.Printer
{
    public class NicePrinterCommand : IPrinterCommand
    {
        private string _command;

        public string Command
        {
            get { return _command; }
        }

        protected PrinterUtil PrinterUtil = PrinterUtil.GetInstance();

        public NicePrinterCommand(string command)
        {
            _command = command;
        }

        public void Apply(PrinterInfo printerInfo)
        {
            PrinterUtil.SetPrinterCommand(printerInfo, _command);
        }

        public bool ProcessorShouldNotSetPageSize()
        {
            return false;
        }

        /// <summary>
        /// Returns the raw command text.
        /// </summary>
        public override string ToString() => _command;
    }
}
