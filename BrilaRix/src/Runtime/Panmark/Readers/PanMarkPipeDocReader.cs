/*
 * Builds a pipe document from a compound storage. The Contents stream gives the top-level document
 * in its full layout. Each element starting with "pipe " under the pipe-markers child storage
 * becomes a child document, read from its data stream in the short layout. A missing pipe-markers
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
    public class PanMarkPipeDocReader
    {
        private static volatile PanMarkPipeDocReader _instance;

        private static readonly object SyncRoot = new object();

        private static readonly string Contents = "Contents";

        private static readonly string PipeMarkers = "pipe-markers";

        private static readonly string PipePrefix = "pipe ";

        private static readonly string Data = "data";

        PanMarkPipeDocReader()
        {
        }

        public static PanMarkPipeDocReader Instance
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
                            _instance = new PanMarkPipeDocReader();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The top-level contents are read before the children. The storage variable is later
        /// replaced by the pipe-markers child, so entry lookups are relative to it.
        /// </summary>
        public PanMarkPipeDocument ReadDocument(IStorage storage)
        {
            PanMarkPipeDocument doc = new PanMarkPipeDocument();
            using (var contentStream = PanMarkReaderUtils.ReadStreamToMemoryStream(storage, Contents))
            {
                MfcArchive contentArch = new MfcArchive(contentStream);
                doc.Read(contentArch);
            }

            var childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);

            //Find PipeMarkers element
            var pipeMarkersElement = childElements.FirstOrDefault(x => x.ToLower().Contains(PipeMarkers));
            if (pipeMarkersElement != null)
            {
                storage = PanMarkReaderUtils.ReadChildStorage(storage, pipeMarkersElement);

                //Need to read child elements again, for prefix of children
                childElements = PanMarkReaderUtils.ReadStorageChildElements(storage);

                //Find pipe elements
                var pipeElements = childElements.FindAll(x => x.ToLower().StartsWith(PipePrefix));
                if (pipeElements != null && pipeElements.Count() > 0)
                {

                    foreach (var pipeElement in pipeElements)
                    {
                        PanMarkPipeDocument wireDoc = new PanMarkPipeDocument();
                        // Skips the five characters of "pipe ", so "pipe 3" gives id 3.
                        // Non-numeric text throws.
                        var idStr = pipeElement.Substring(5); //Format: pipe ID; 
                        int id = Convert.ToInt32(idStr);
                        wireDoc.Id = id;
                        var pipeDocStorage = PanMarkReaderUtils.ReadChildStorage(storage, pipeElement);
                        var wireInnerChildElements = PanMarkReaderUtils.ReadStorageChildElements(pipeDocStorage);
                        // The data stream is found by substring, so the first inner element whose
                        // lowered name contains "data" is used.
                        var pipeDataElement = wireInnerChildElements.FirstOrDefault(x => x.ToLower().Contains(Data));
                        if (pipeDataElement != null)
                        {
                            using (var dataStream = PanMarkReaderUtils.ReadStreamToMemoryStream(pipeDocStorage, pipeDataElement))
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
