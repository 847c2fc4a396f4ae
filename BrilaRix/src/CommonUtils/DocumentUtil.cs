using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.PrintDoc.Utils;
using BrilaRix.Runtime.Serialization;

namespace BrilaRix.CommonUtils
{
    public class DocumentUtil
    {
        private static DocumentUtil Instance = new DocumentUtil();
        protected TempFileUtil TempFileUtil = TempFileUtil.GetInstance();

        protected DocumentUtil() { }

        public static DocumentUtil GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The stream is rewound after serializing so the same buffered file is read back; the
        /// temporary file is deleted after the stream is closed.
        /// </summary>
        public Document Clone(Document document)
        {
            string fileName = TempFileUtil.CreateTempFile("doc_copy", ".json");

            Document doc;
            using (Stream stream = new BufferedStream(File.Create(fileName)))
            {
                BrilaRixSerializer serializer = new BrilaRixSerializer();
                serializer.Serialize(document, stream);
                stream.Position = 0;
                doc = serializer.Deserialize<Document>(stream);

                UpdateClonedDocument(doc, document);
            }

            File.Delete(fileName);

            return doc;
        }

        public Document CloneWithoutLabels(Document document)
        {
            // Labels are set to null so they are not serialized, and the finally block restores
            // them even if Clone throws. The copy gets a new list holding the same Label objects.
            List<Label> labels = document.Labels;
            try
            {
                document.Labels = null;
                Document doc = Clone(document);
                doc.Labels = new List<Label>(labels);
                return doc;
            }
            finally
            {
                document.Labels = labels;
            }                
        }

        public Document UpdateClonedDocument(Document clonedDoc, Document origDoc)
        {
            // update document dimension & margins due to DPI changes
            clonedDoc.Offsets = origDoc.Offsets;
            // The flag is copied only when it is true; a false original leaves the clone's
            // deserialized value.
            if (origDoc.IsInlineObjectsFixedPosition)
                clonedDoc.IsInlineObjectsFixedPosition = origDoc.IsInlineObjectsFixedPosition;

            if (origDoc.Format != null && origDoc.Format.Page != null && clonedDoc.Format != null && clonedDoc.Format.Page != null)
                clonedDoc.Format.Page.Margins = origDoc.Format.Page.Margins != null ? origDoc.Format.Page.Margins.Clone() : null;

            // The clone shares the original's ImageStore dictionary object, so image changes made
            // through either document are seen by both.
            clonedDoc.ImageStore = origDoc.ImageStore;

            return clonedDoc;
        }

        /// <summary>
        /// Identical bytes reuse the existing id, so the same image is stored once; new images get
        /// a GUID id. An id without a blob path gets one under the document's RuntimeId.
        /// </summary>
        public string AddImage(Document document, byte[] src)
        {
            // Example: adding the same bytes twice returns the first call's id and leaves
            // ImageStore with one entry.
            var id = FindKeyByteArrayInDictionary(src, document.ImageStore);

            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
                
                if (document.ImageStore == null)
                {
                    document.ImageStore = new Dictionary<string, byte[]>();
                }
                document.ImageStore.Add(id, src);
            }

            if (document.BlobStore == null)
            {
                document.BlobStore = new Dictionary<string, string>();
            }
            if (!document.BlobStore.ContainsKey(id))
            {
                document.BlobStore.Add(id, "document://images/" + document.RuntimeId + "/" + id);
            }

            return id;
        }

        public string SetImage(Document document, byte[] src, string blobId)
        {
            // Only the BlobStore entry is removed and the ImageStore bytes stay. Resetting to
            // identical bytes therefore returns the old id and restores its path.
            document.BlobStore.Remove(blobId);
            return AddImage(document, src);
        }

        /// <summary>
        /// Linear scan comparing contents with SequenceEqual. Returns the first matching key in
        /// enumeration order, or null for a null dictionary or no match.
        /// </summary>
        public string FindKeyByteArrayInDictionary(byte[] find, IDictionary<string, byte[]> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }
            foreach (var data in dictionary)
            {
                if (find.SequenceEqual(data.Value))
                {
                    return data.Key;
                }
            }
            return null;
        }
    }
}
