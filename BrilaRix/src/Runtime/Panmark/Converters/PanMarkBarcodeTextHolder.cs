/*
 * Splits a barcode's infos into four lists by bit flags in each info's location: encoded code, its
 * human-readable text, supplement, and supplement human-readable text. Put fills the lists, and
 * the query methods only read them. One info can sit in several lists at once.
 */
using BrilaRix.Runtime.Panmark.Model.Items;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkBarcodeTextHolder
    {
        public List<Info> Code { get; set; }
        public List<Info> CodeHR { get; set; }
        public List<Info> Supplement { get; set; }
        public List<Info> SupplementHR { get; set; }

        public PanMarkBarcodeTextHolder()
        {
            Code = new List<Info>();
            CodeHR = new List<Info>();
            Supplement = new List<Info>();
            SupplementHR = new List<Info>();
        }

        /// <summary>
        /// Example: if every info has location 3, Code and CodeHR hold the same entries in the same
        /// order. With no SupplementHR entries the result is then false, and any SupplementHR entry
        /// makes it true.
        /// </summary>
        public bool ShouldBePlacedWithTextBox()
        {
            if (SupplementHR.Count > 0)
                return true;
            if (!IsInfoListsSame(Code, CodeHR) && CodeHR.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Order-sensitive: lists of different length differ, and otherwise elements are compared
        /// pair by pair with the != operator.
        /// </summary>
        private bool IsInfoListsSame(List<Info> first, List<Info> second)
        {
            if (first.Count != second.Count)
                return false;
            for (int i = 0; i < first.Count; i++)
            {
                if (first.ElementAt(i) != second.ElementAt(i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new list on each call, with code text first and supplement text after it.
        /// </summary>
        public List<Info> GetHumanReadable()
        {
            var result = new List<Info>();
            result.AddRange(CodeHR);
            result.AddRange(SupplementHR);
            return result;
        }

        public bool HumanReadableContainsSeries()
        {
            return GetHumanReadable().Any(x => x is SeriesInfo);
        }

        public bool CodeContainsSeries()
        {
            return Code.Any(x => x is SeriesInfo);
        }

        public void Put(Info info)
        {
            // Control infos go into no list, and an info with location 0 also lands nowhere.
            if (!(info is ControlInfo))
                GetAllStringsByLocation(info.Location).ForEach(x => x.Add(info));
        }

        /// <summary>
        /// Bit 1 selects Code, 2 CodeHR, 4 Supplement and 8 SupplementHR. For example, location 5
        /// returns Code and Supplement, and higher bits are ignored.
        /// </summary>
        protected List<List<Info>> GetAllStringsByLocation(int location)
        {
            List<List<Info>> result = new List<List<Info>>();
            if ((location & 1) != 0)
                result.Add(Code);
            if ((location & 2) != 0)
                result.Add(CodeHR);
            if ((location & 4) != 0)
                result.Add(Supplement);
            if ((location & 8) != 0)
                result.Add(SupplementHR);
            return result;
        }
    }
}
