/*
 * Turns a barcode item into label content items. Every info of the item is sorted into a
 * PanMarkBarcodeTextHolder, and then the presence of series and database infos decides which of
 * three PanMarkBarCodeHelper builders runs. One shared converter is handed out through Instance,
 * and no state is kept between calls.
 */
using BrilaRix.Model.LabelNs;
using ContentItem = BrilaRix.Model.LabelNs.ContentItem;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Runtime.Panmark.Model.Items;
using BarcodeItem = BrilaRix.Runtime.Panmark.Model.Items.BarcodeItem;

namespace BrilaRix.Runtime.Panmark.Converters
{
    public class PanMarkBarcodeConverter : PanMarkBaseConverter
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Marked volatile so that a thread skipping the lock in Instance sees a fully built object
        /// once the reference is non-null.
        /// </summary>
        private static volatile PanMarkBarcodeConverter _instance;


        private PanMarkBarcodeConverter()
        {
        }

        public static PanMarkBarcodeConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        // Second check inside the lock: two threads can both pass the outer check,
                        // and only the first one to enter the lock creates the instance.
                        if (_instance == null)
                            _instance = new PanMarkBarcodeConverter();
                    }
                }

                return _instance;
            }
        }

        public List<ContentItem> ConvertBarcode(int labelIdx, BarcodeItem item, Document document,
            PanMarkBarCodeOdbcDataHolder dataHolder)
        {
            var textHolder = new PanMarkBarcodeTextHolder();
            foreach (var info in item.Infos)
            {
                textHolder.Put(info);
            }

            // Looks only at the supplement list, so a series placed solely in the encoded code
            // does not count here.
            var hasSupplement = textHolder.Supplement.Any(x => x is SeriesInfo);
            var simpleText = !item.Infos.Any(x => x is ODBCInfo);
            // Checks every info of the item, so a SeriesInfo placed only in a human-readable list
            // still selects the series builder.
            var codeHasSeries = item.Infos.Any(x => x is SeriesInfo);
            // Database data, or a series in the supplement, decides first. An item holding both an
            // ODBCInfo and a SeriesInfo takes the fully calculated path.
            if (hasSupplement || !simpleText)
            {
                return PanMarkBarCodeHelper.Instance.BuildFullyCalculatedBarcodeItem(labelIdx, item, textHolder,
                    document, dataHolder);
            }
            else if (codeHasSeries)
            {
                return PanMarkBarCodeHelper.Instance.BuildSeriesBarcodeItem(labelIdx, item, textHolder, document,
                    dataHolder);
            }
            // Reached only when the item has no ODBCInfo and no SeriesInfo. This builder is not
            // given the document.
            return PanMarkBarCodeHelper.Instance.BuildSimpleBarcodeItem(labelIdx, item, textHolder, dataHolder);
        }
    }
}
