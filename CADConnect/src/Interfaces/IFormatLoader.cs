/*
 * Contract for loading the available label formats and printer types.
 */
using CADConnect.Models;
using System.Collections.Generic;

namespace CADConnect.Interfaces
{
    public interface IFormatLoader
    {
        List<Format> GetFormats();
        List<PrinterType> GetPrinterTypes();
    }
}
