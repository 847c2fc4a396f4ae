/*
 * Builds a wire document from a compound storage. The Contents stream gives the top-level document
 * in its full layout. Each element starting with "wire " under the wire-markers child storage
 * becomes a child document, read from its data stream in the short layout. A missing wire-markers
 * storage leaves the child list empty. A missing data stream still adds the child, with only its
 * id set. A single shared instance is created lazily with double-checked locking.
 */
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Utils;
using System;
using System.Linq;

namespace BrilaRix.Runtime.Panmark.Readers
{
    public class PanMarkWireDocReader
    {
        private static volatile PanMarkWireDocReader _instance;

        private static readonly object SyncRoot = new object();

        private static readonly string Contents = "Contents";

        private static readonly string WireMarkers = "wire-markers";

        private static readonly string WirePrefix = "wire ";

        private static readonly string Data = "data";

        PanMarkWireDocReader()
        {
        }

        public static PanMarkWireDocReader Instance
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
                            _instance = new PanMarkWireDocReader();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The top-level contents are read before the children. The storage variable is later
        /// replaced by the wire-markers child, so entry lookups are relative to it.
        /// </summary>
        public PanMarkWireDocument ReadDocument(IStorage storage)
        {
            PanMarkWireDocument doc = new PanMarkWireDocument();
            using (var contentStream = PanMarkReaderUtils.ReadStreamToMemoryStream(storage, Contents))
            {
                MfcArchive contentArch = new MfcArchive(contentStream);
                doc.Read(contentArch);
            }

            var childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);

            //Find wireMarkers element
            var wireMarkersElement = childElements.FirstOrDefault(x => x.ToLower().Contains(WireMarkers));
            if (wireMarkersElement != null)
            {
                storage = PanMarkReaderUtils.ReadChildStorage(storage, wireMarkersElement);

                //Need to read child elements again, for prefix of children
                childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);

                //Find wires elements
                var wireElements = childElements.FindAll(x => x.ToLower().StartsWith(WirePrefix));
                if (wireElements != null && wireElements.Count() > 0)
                {

                    foreach (var wireElement in wireElements)
                    {
                        PanMarkWireDocument wireDoc = new PanMarkWireDocument();
                        // Skips the five characters of "wire ", so "wire 7" gives id 7.
                        // Non-numeric text throws.
                        var idStr = wireElement.Substring(5); //Format: wire ID; 
                        int id = Convert.ToInt32(idStr);
                        wireDoc.Id = id;
                        var wireDocStorage = PanMarkReaderUtils.ReadChildStorage(storage, wireElement);
                        var wireInnerChildElements = PanMarkReaderUtils.ReadStorageChildElements(wireDocStorage);
                        // The data stream is found by substring, so the first inner element whose
                        // lowered name contains "data" is used.
                        var wireDataElement = wireInnerChildElements.FirstOrDefault(x => x.ToLower().Contains(Data));
                        if (wireDataElement != null)
                        {
                            using (var dataStream = PanMarkReaderUtils.ReadStreamToMemoryStream(wireDocStorage, wireDataElement))
                            {
                                MfcArchive contentArch = new MfcArchive(dataStream);
                                // false selects the child layout, which has no header and no
                                // trailing format.
                                wireDoc.Read(contentArch, false);
                            }
                        }
                        // The child is added even when no data element was found, so its fields
                        // stay at their defaults.
                        doc.CustomDocuments.Add(wireDoc);

                    }
                }

            }

            return doc;
        }
    }
}
