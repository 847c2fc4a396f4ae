/*
 * Contract for listing a drawing's layers and reading its text through an import filter.
 */
using System.Collections.Generic;
using CADConnect.Models;

namespace CADConnect.Interfaces
{
    public interface IDataLoader

    {
        List<string> GetLayers();

        List<string> GetText(ImportFilter importFilter);
    }
}
