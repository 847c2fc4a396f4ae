/*
 * A command applied to printer info, with a flag that tells the processor not to set the page
 * size.
 */
namespace BrilaRix.PrintDoc.Printer
{
    public interface IPrinterCommand
    {
        void Apply(PrinterInfo printerInfo);
        bool ProcessorShouldNotSetPageSize();
    }
}
