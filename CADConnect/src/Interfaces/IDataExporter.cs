/*
 * Contract for sending extracted text, with a format name and a unit, to a destination.
 */
using CADConnect.Enums;
using CADConnect.Models;
using System.Collections.Generic;

namespace CADConnect.Interfaces
{
    interface IDataExporter
    {
        void ExportData(IEnumerable<string> items, string format, Unit unit);
    }
}
