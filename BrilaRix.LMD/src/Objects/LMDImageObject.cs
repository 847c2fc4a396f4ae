/*
 * Reads an image record's corners, flag byte and length-prefixed picture bytes, then converts it
 * into an image item. The picture bytes are stored once in the document's blob store under an id,
 * and the item holds only that id.
 */
using System;
using System.Collections.Generic;
using System.IO;


using BrilaRix.Model.LabelNs;

namespace BrilaRix.LMD.Objects
{
    class LMDImageObject : LMDBaseObject
    {

        public bool Transparent { get; set; }
        public bool SameAspectRatio { get; set; }
        public byte[] ImageData { get; set; }

        public LMDImageObject(BinaryReader rd) : base(rd)
        {
            Skip(9);
            TopLeftLeft = Float();
            Skip(2);
            TopLeftTop = Float();
            Skip(4);
            BottomRightLeft = Float();
            Skip(2);
            BottomRightTop = Float();

            byte b = Byte();
            // Bit 1 is transparency and bit 0 is the aspect lock, so a flag byte of 0b11 sets
            // both.
            Transparent = (b & 0b10)!=0;
            SameAspectRatio = (b & 0b1)!=0;
            Skip(5);

            int iSize = Int();
            // Rejects a negative length or one beyond the bytes left. For example, with 100 bytes
            // remaining, a size of 150 throws instead of reading short.
            if (iSize < 0 || iSize > rd.BaseStream.Length - rd.BaseStream.Position)
            {
                throw new InvalidDataException("Image object size exceeds the remaining data in the LMD file");
            }
            ImageData = readBytes(iSize);
        }

        internal override ContentItem BrilaRixObject(ref Model.Document document, ref LMDErrorList messages)
        {
            ImageItem img = new ImageItem();

            if (document.BlobStore==null)
            {
                document.BlobStore = new Dictionary<string, string>();
            }

            FillInBrilaRix(img, ref messages);
            // The id is the item's hash code as text, and Dictionary.Add throws if that key is
            // already in the store.
            img.BlobId = img.GetHashCode().ToString();

            document.BlobStore.Add(img.BlobId,
                "data:image/jpeg;base64,"+
                Convert.ToBase64String(ImageData)
                );
            img.AspectRatio = SameAspectRatio;

            return img;
        }
    }
}
