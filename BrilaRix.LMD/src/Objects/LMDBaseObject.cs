/*
 * Base for label objects: reads a shared flag byte and copies the bounding box and the print flag
 * onto a converted ContentItem.
 */
using System.IO;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    public abstract class LMDBaseObject : LMDBaseReader
    {
        internal abstract ContentItem BrilaRixObject(ref Document document, ref LMDErrorList messages);

        public float TopLeftLeft { get; set; }
        public float TopLeftTop { get; set; }
        public float BottomRightLeft { get; set; }
        public float BottomRightTop { get; set; }
        public bool DoNotPrint { get; set; }
        public bool Lock { get; set; }

        public LMDBaseObject(BinaryReader rd) : base(rd)
        {
            // After three skipped bytes, bit 1 means do-not-print and bit 0 means locked.
            Skip(3);
            byte b = Byte();
            DoNotPrint = (b & 2) != 0;
            Lock = (b & 1) != 0;
        }
        /// <summary>
        /// Size comes from the two corners. Example: top-left (10,5) and bottom-right (40,20) give
        /// width 30 and height 15. Lock is not carried over.
        /// </summary>
        internal void FillInBrilaRix(ContentItem item, ref LMDErrorList messages)
        {
            item.X = TopLeftLeft;
            item.Y = TopLeftTop;
            item.Width = BottomRightLeft - TopLeftLeft;
            item.Height = BottomRightTop - TopLeftTop;
            if (item is ObjectItem)
            {
                ((ObjectItem)item).NonPrintable = DoNotPrint;
            }
        }
    }
}
