/*
 * Fluent builder for a printer command. Each setter returns the builder so calls can be chained,
 * and Build produces an IPrinterCommand from the gap, offsets, units, dpi, page size, rotation,
 * format name, media type, cut type and context set before it. GetMargins returns the margins.
 */
using BrilaRix.Model;
using BrilaRix.PrintDoc.Printer;
using System.Collections.Generic;

namespace BrilaRix.PrintDoc
{
    public interface IPrintCommandBuilder
    {
        IPrintCommandBuilder SetGap(float gapValue);
        IPrintCommandBuilder SetYOffset(float yOffset);
        IPrintCommandBuilder SetXOffset(float xOffset);
        IPrintCommandBuilder SetUnits(Unit unit);
        IPrintCommandBuilder SetDpi(float dpi);
        IPrintCommandBuilder SetPageSize(Size pageSize);
        /// <summary>
        /// True means the page is rotated 180 degrees.
        /// </summary>
        IPrintCommandBuilder SetPageRotated(bool pageIsRotated180);
        IPrintCommandBuilder SetFormatName(string formatName);
        IPrintCommandBuilder SetMediaType(MediaType mediaType);
        IPrintCommandBuilder SetCutType(CutType cutType);
        IPrintCommandBuilder SetContext(Dictionary<string, object> context);

        IPrinterCommand Build();
        Margins GetMargins();
    }
}
