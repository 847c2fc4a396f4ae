/*
 * Base paper record: the constructor reads the format name, a second string, and the page width
 * and height. BrilaRixObject gives the document a new page sized from them.
 */
using BrilaRix.LMD.Objects;
using BrilaRix.Model;
using System.IO;

namespace BrilaRix.LMD.PaperTypes
{
    public class LMDPaperType : LMDBaseReader
    {
        public string FormatName { get; set; }
        public string String2 { get; set; }
        public float pageWidth { get; set; }
        public float pageHeight { get; set; }
        public bool Landscape { get; set; }
        public LMDPaperType(BinaryReader rd) : base(rd)
        {
            Skip(3);
            FormatName = readVariableString();
            String2 = readVariableString();
            Skip(4);
            pageWidth = Float();
            Skip(2);
            pageHeight = Float();

        }
        /// <summary>
        /// Assigns a new Page, so any layout or margins set earlier are lost. Subclasses and
        /// LMDFile set or recreate them after this call.
        /// </summary>
        protected void BrilaRixObject(Document d, ref LMDErrorList messages)
        {
            d.Format.Page = new Page();
            d.Format.Page.Size = new Size();
            // A landscape page is turned.
            d.Format.Page.Size.Width = Landscape ? pageHeight : pageWidth;
            d.Format.Page.Size.Height = Landscape ? pageWidth : pageHeight;
        }
    }
}
