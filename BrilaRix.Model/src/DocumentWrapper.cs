using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Model
{
    public class DocumentWrapper
    {
        /// <summary>
        /// Document instance.
        /// </summary>
        public Document Document { get; set; }

        public DocumentWrapper(Document document)
        {
            Document = document;
        }

        private int _from;
        private int _to;
        private bool _printRangeSet;
        /// <summary>
        /// Sets the print range of labels.
        /// </summary>
        /// <param name="from">1 based, starting index of label.</param>
        /// <param name="to">1 based, ending index of label.</param>
        public void SetPrintRange(int from, int to)
        {
            // Both bounds are 1-based and inclusive, and a range of one label (from == to) is
            // allowed. Document and its Labels must be set before this is called.
            if (from < 1 || from > to || to > Document.Labels.Count) throw new ArgumentOutOfRangeException("Print range is invalid.");
            //0 based.
            _from = from - 1;

            //last index is exclusive, (b-a) length.
            _to = to;

            _printRangeSet = true;
        }

        public List<Label> LabelsToPrint
        {
            get
            {
                // With from 2 and to 4, this skips 1 and takes 3 labels, the 2nd to 4th. Without a
                // range, the document's own list is returned and not a copy.
                return _printRangeSet ? Document.Labels.Skip(_from).Take(_to - _from).ToList() : Document.Labels;
            }
        }
    }
}
