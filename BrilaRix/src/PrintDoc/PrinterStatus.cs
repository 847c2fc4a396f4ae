namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// A printer's state as WMI's Win32_Printer.PrinterStatus reports it.
    /// </summary>
    public enum PrinterStatus
    {
        Other = 1,
        Unknown = 2,
        Idle = 3,
        Printing = 4,
        WarmingUp = 5,
        StoppedPrinting = 6,
        Offline = 7
    }
}
