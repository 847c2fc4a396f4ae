/*
 * Models a pipe marker document and its child pipe documents, read from an MFC-style archive. With
 * document data enabled, Read takes the header values, then the shared mark fields, the text and
 * bitmap section, and a trailing CFormat object. With it disabled, only the middle sections are
 * read, which is the layout of a child stored in its own data stream. An optional bitmap is
 * rebuilt into one byte array that starts with its file header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class PanMarkPipeDocument
    {
        //----CPipeDocument Created in pipe-markers	children

        public List<PanMarkPipeDocument> CustomDocuments;

        /// <summary>
        /// The reader sets Id from the storage element name. It is not read from the stream.
        /// </summary>
        public int Id;

        public int DocumentVersion;

        //Pipe doc            
        public string OperatorMsg;

        public int OperatorSymbol;

        public int LabelCount;

        public double TopOrigin;

        public double LeftOrigin;

        //Doc:ParaDoc:CMarkDoc

        public Model.General.RotateFlags Rotate;

        public Model.General.Justify VJustify;

        public Model.General.Justify HJustify;

        public Model.General.Font Font;

        public uint ForgroundColor;

        public uint BackgroudColor;

        /// <summary>
        /// Percent is read only in the document-data part, so it stays zero on child documents.
        /// </summary>
        public int Percent;

        public double Spaces;

        //Doc:WMarkDoc

        public string Text;

        public string ImageName;

        public bool Leading; //Add leading zero
        
        public bool Trailing; //Add trailing blanks

        public bool ValidDIB;

        public Items.BitmapFileHeader Header;
        public byte[] DIB;

        public Model.General.PanMarkFormat Format;

        public PanMarkPipeDocument()
        {
            this.CustomDocuments = new List<PanMarkPipeDocument>();
        }

/// <summary>
/// ReadDocumentData chooses between the top-level layout and the child layout. Both share the
/// middle sections, so the two conditional blocks must stay before and after them in this order.
/// </summary>
public void Read(MfcArchive archive, bool ReadDocumentData)
        {
            if (ReadDocumentData)
            {
                //--CPipeDocument::Serialize
                archive.Read(out DocumentVersion);
                archive.Read(out OperatorMsg);
                archive.Read(out OperatorSymbol);
                archive.Read(out LabelCount);
                archive.Read(out TopOrigin);
                archive.Read(out LeftOrigin);
                                
                archive.Read(out Percent);
            }

            //--CMarkDoc::Serialize
            this.Font = new Model.General.Font();
            this.Font.Read(archive);
            archive.Read(out this.ForgroundColor);
            archive.Read(out this.BackgroudColor);
            

            // Rotation, vertical justification and horizontal justification are read in that
            // order, each decoded by the converter.
            this.Rotate = PanMarkEnumConverter.ReadRotate(archive);
            this.VJustify = PanMarkEnumConverter.ReadJustify(archive);
            this.HJustify = PanMarkEnumConverter.ReadJustify(archive);
            archive.Read(out Spaces);

            //--CPipeDocument::CWMarkDoc(CMarkDoc) Serialize 
            archive.Read(out Text);
            archive.Read(out ImageName);

            archive.Read(out Leading);
            archive.Read(out Trailing);

            // This flag decides whether bitmap data follows. When it is false, the next value is
            // the text section's end, followed by the format or the end of the stream.
            archive.Read(out ValidDIB);
            if (ValidDIB)
            {
                //Read bitmap DIB file
                this.Header = new Items.BitmapFileHeader();
                this.Header.Read(archive);
                // Header.Size counts the whole bitmap file, including the 14-byte file header
                // already read. A size of 1078 leaves 1064 data bytes, and a size below 14 throws.
                int imageSizeBytes = this.Header.Size - 14;
                if (imageSizeBytes < 0)
                {
                    throw new PanMarkFileProcessingException("Invalid bitmap size in pipe document:" + this.Header.Size);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // The header fields are written back first, so DIB holds the header followed
                    // by the pixel data as one buffer.
                    BinaryWriter wr = new BinaryWriter(ms);
                    wr.Write(this.Header.Type);
                    wr.Write(this.Header.Size);
                    wr.Write(this.Header.Reserved1);
                    wr.Write(this.Header.Reserved2);
                    wr.Write(this.Header.OffBits);
                    //Read image data in parts, so memory grows only with data actually present
                    int remaining = imageSizeBytes;
                    while (remaining > 0)
                    {
                        // Each read asks for at most 81920 bytes. For 200000 data bytes this gives
                        // two full chunks and a last one of 38080.
                        int chunkSize = Math.Min(remaining, 81920);
                        byte[] imagePart;
                        archive.Read(out imagePart, chunkSize);
                        // A null or empty part ends the loop early, so DIB can be shorter than
                        // Header.Size states.
                        if (imagePart == null || imagePart.Length == 0)
                        {
                            break;
                        }
                        // The count is clamped to the requested size in case a part is longer. A
                        // part shorter than requested means the data ran out, so the loop stops
                        // after writing it.
                        int written = Math.Min(imagePart.Length, chunkSize);
                        wr.Write(imagePart, 0, written);
                        remaining -= written;
                        if (written < chunkSize)
                        {
                            break;
                        }
                    }
                    wr.Flush();
                    this.DIB = ms.ToArray();
                }
            }

            if (ReadDocumentData)
            {
                // Only the top-level layout ends with a CFormat object. Child data streams have
                // none.
                string currentClass = archive.ReadNextObjectClass();
                if (!"CFormat".Equals(currentClass))
                {
                    throw new PanMarkFileProcessingException("Expected object for pipe document is CFormat, but found:" + currentClass);
                }
                this.Format = new Model.General.PanMarkFormat();
                this.Format.Read(archive);
            }
        }
        
        /// <summary>
        /// The top-level form, which reads the full layout including the header and format.
        /// </summary>
        public void Read(MfcArchive archive)
        {
            this.Read(archive,true);
        }
    }
}
