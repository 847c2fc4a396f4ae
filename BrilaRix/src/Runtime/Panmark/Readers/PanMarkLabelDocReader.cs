/*
 * Builds a label document from a compound storage. The Contents stream supplies the header and
 * format, and the Labels child storage supplies permanent items, range items and one entry per
 * label. Child element names are lowered and matched by substring or prefix. Each matching
 * storage's item list stream is decoded as a counted list of class-named items, and label text is
 * parsed as RTF into DOM elements. A single shared instance is created lazily with double-checked
 * locking.
 */
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrilaRix.Runtime.Panmark.Readers
{
    public class PanMarkLabelDocReader
    {
        /// <summary>
        /// volatile makes sure other threads see the fully constructed instance when they skip the
        /// lock.
        /// </summary>
        private static volatile PanMarkLabelDocReader _instance;

        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The lowercase names below are compared with lowered element names. Contents is passed
        /// unchanged to the stream lookup.
        /// </summary>
        private static readonly string Contents = "Contents";

        private static readonly string Labels = "Labels";

        private static readonly string Permanent = "permanent";

        private static readonly string Ranges = "ranges";

        private static readonly string LabelPrefix = "label ";

        private static readonly string ItemList = "item list";

        private static readonly string Text = "text";

        /// <summary>
        /// The constructor is private, so Instance is the only way to get a reader.
        /// </summary>
        PanMarkLabelDocReader()
        {
        }

        public static PanMarkLabelDocReader Instance
        {
            get
            {
                // The second null check inside the lock stops two threads that both passed the
                // first check from each creating an instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new PanMarkLabelDocReader();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Reads the contents archive first, then switches the storage variable to the Labels
        /// child. Every later lookup in this method is therefore relative to Labels.
        /// </summary>
        public PanMarkLabelDocument ReadDocument(IStorage storage)
        {
            PanMarkLabelDocument doc = new PanMarkLabelDocument();
            using (var contentStream = PanMarkReaderUtils.ReadStreamToMemoryStream(storage, Contents))
            {
                MfcArchive contentArch = new MfcArchive(contentStream);
                doc.Read(contentArch);
            }

            storage = PanMarkReaderUtils.ReadChildStorage(storage, Labels);

            var childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);
            //Find PermanentItems element
            var permanentElement = childElements.FirstOrDefault(x => x.ToLower().Contains(Permanent));
            if (permanentElement != null)
            {
                //If found - Read Permanent Item List and add them to collection of items
                var permanentStorage = PanMarkReaderUtils.ReadChildStorage(storage, permanentElement);
                this.ReadItemListFromStorage(permanentStorage, doc.PermanentItemList);
            }

            //Find RangesItems element
            var rangeElement = childElements.FirstOrDefault(x => x.ToLower().Contains(Ranges));
            if (rangeElement != null)
            {
                var rangeStorage = PanMarkReaderUtils.ReadChildStorage(storage, rangeElement);
                this.ReadItemListFromStorage(rangeStorage, doc.RangesItemList);
            }


            //Find Label elements
            var labelElements = childElements.FindAll(x => x.ToLower().StartsWith(LabelPrefix));
            if (labelElements != null && labelElements.Count() > 0)
            {
                foreach (var labelElement in labelElements)
                {
                    PanMarkLabel label = new PanMarkLabel();

                    // Skips the six characters of "label ", so "label 12" gives "12". A
                    // non-numeric remainder makes Convert.ToInt32 throw.
                    var idStr = labelElement.Substring(6); //Format: label ID; 
                    int id = Convert.ToInt32(idStr);
                    label.Id = id;
                    var currentLabelStorage = PanMarkReaderUtils.ReadChildStorage(storage, labelElement);

                    // Items and text come from the same label storage. Either part may be missing,
                    // which leaves an empty list or a null Text.
                    this.ReadItemListFromStorage(currentLabelStorage, label.ItemList);
                    this.ReadTextFromStorage(currentLabelStorage, label);

                    
                    doc.LabelList.Add(label);

                }
            }
            return doc;
        }

        /// <summary>
        /// The first element whose lowered name contains "text" supplies the label text. Without
        /// one, label.Text is left unchanged.
        /// </summary>
        protected void ReadTextFromStorage(IStorage storage, PanMarkLabel label)
        {
            var childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);
            //Find text element
            var textElement = childElements.FirstOrDefault(x => x.ToLower().Contains(Text));
            if (textElement != null)
            {
               
                using (var textStream = PanMarkReaderUtils.ReadStreamToMemoryStream(storage, textElement))
                {
                    //Read RTF text to DOM
                    System.Windows.Forms.RichTextBox rtBox = new System.Windows.Forms.RichTextBox();
                    // The stream is loaded as plain text, so rtBox.Text holds the raw RTF markup.
                    // RTFDomDocument then parses that markup into elements.
                    rtBox.LoadFile(textStream, System.Windows.Forms.RichTextBoxStreamType.PlainText);
                    XDesigner.RTF.RTFDomDocument domDoc = new XDesigner.RTF.RTFDomDocument();
                    domDoc.LoadRTFText(rtBox.Text);

                    label.Text = domDoc.Elements;

                }

            }

        }

        /// <summary>
        /// Appends to the list it is given instead of replacing it, so the caller passes the list
        /// it owns.
        /// </summary>
        protected void ReadItemListFromStorage(IStorage storage, List<Item> targetItemList)
        {
            //Find ItemList element
            var childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);
            var itemListElement = childElements.FirstOrDefault(x => x.ToLower().Contains(ItemList));
            if (itemListElement != null)
            {
                //If found - Read Item List and add them to collection of items
                using (var itemListStream = PanMarkReaderUtils.ReadStreamToMemoryStream(storage, itemListElement))
                {

                    MfcArchive piArch = new MfcArchive(itemListStream);
                    //Need to know item count to read right items
                    uint itemCount = piArch.ReadListCount();
                    for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
                    {
                        string itemClassName = piArch.ReadNextObjectClass();
                        // An empty class name is skipped without reading, but it still uses one of
                        // the counted slots.
                        if (!String.IsNullOrEmpty(itemClassName))
                        {
                            Item item = this.CreateByClassName(itemClassName);
                            item.Read(piArch);
                            targetItemList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps archived class names to item types by exact, case-sensitive match. Any other name
        /// throws, which aborts the whole document read.
        /// </summary>
        protected Item CreateByClassName(string className)
        {
            switch (className)
            {
                case "CBoxItem":
                    return new Model.Items.BoxItem();

                case "CBitmapItem":
                    return new Model.Items.BitmapItem();

                case "CLineItem":
                    return new Model.Items.LineItem();

                case "CTextItem":
                    return new Model.Items.TextItem();

                case "CTimeItem":
                    return new Model.Items.TimeItem();

                case "CSeriesItem":
                    return new Model.Items.SeriesItem();

                case "CODBCItem":
                    return new Model.Items.ODBCItem();

                case "CInputItem":
                    return new Model.Items.InputItem();

                case "CDateItem":
                    return new Model.Items.DateItem();

                case "CBarCodeItem":
                    return new Model.Items.BarcodeItem();

                default:
                    throw new PanMarkFileProcessingException("Unsupported label item class found:" + className);
            }
        }

    }
}
