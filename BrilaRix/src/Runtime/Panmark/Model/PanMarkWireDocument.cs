/*
 * Models a wire marker document and its child wire documents, read from an MFC-style archive. The
 * top-level layout has the header values first and a CFormat object last. The child layout, chosen
 * by passing false, keeps only the middle part: marker type, font and colours, rotation,
 * justification, the print and value settings, and the text. The reader sets Id and fills
 * CustomDocuments.
 */
using System;
using System.Collections.Generic;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class PanMarkWireDocument
    {
        //-CWireDocument

        public List<PanMarkWireDocument> CustomDocuments;

        /// <summary>
        /// The reader sets Id from the storage element name. It is never read from the stream.
        /// </summary>
        public int Id;

        public int DocumentVersion;
               
        public string OperatorMsg;
        
        public int OperatorSymbol;

        public int LabelCount;
        
        public double TopOrigin;
        
        public double LeftOrigin;


        
        public Model.General.PanMarkFormat Format;

        public Model.General.WireMarkerTypes Type;

        public uint ForgroundColor;

        public uint BackgroudColor;

        public Model.General.Font Font;

        public Model.General.RotateFlags Rotate;

        public Model.General.Justify Justify;
        
        public int PrintQuantity;

        public Model.General.BaseFlags Base;

        public Model.General.DirectionFlags Direction;

        public Model.General.CaseFlags Case;

        public int Copies;

        public string StartValue;

        public string StopValue;
        
        public string StepValue;
        
        public string PreText;
        
        public string PostText;
        
        public string Text;

        public PanMarkWireDocument()
        {
            this.CustomDocuments = new List<PanMarkWireDocument>();
        }

        /// <summary>
        /// Unlike the pipe layout, the marker type comes before the font, and only one
        /// justification value is stored.
        /// </summary>
        public void Read(MfcArchive archive, bool ReadDocumentData)
        {
            if (ReadDocumentData)
            {
                //--CWireDocument::Serialize
                archive.Read(out DocumentVersion);
                archive.Read(out OperatorMsg);
                archive.Read(out OperatorSymbol);
                archive.Read(out LabelCount);
                archive.Read(out TopOrigin);
                archive.Read(out LeftOrigin);
            }

            // The marker type is read in both layouts.
            this.Type = PanMarkEnumConverter.ReadWireMarkerType(archive);

            //--CMarkDoc::Serialize
            this.Font = new Model.General.Font();
            this.Font.Read(archive);
            archive.Read(out this.ForgroundColor);
            archive.Read(out this.BackgroudColor);


            this.Rotate = PanMarkEnumConverter.ReadRotate(archive);
            this.Justify = PanMarkEnumConverter.ReadJustify(archive);
            

            //Doc:WireDoc
            archive.Read(out PrintQuantity);
            this.Base = PanMarkEnumConverter.ReadBaseFlag(archive);
            this.Direction = PanMarkEnumConverter.ReadDirectionFlag(archive);
            this.Case = PanMarkEnumConverter.ReadCaseFlag(archive);

            archive.Read(out Copies);
            // The step value comes before the start and stop values in the stream, unlike the
            // field order above. Reordering these reads would swap the three values.
            archive.Read(out StepValue);
            archive.Read(out StartValue);
            archive.Read(out StopValue);
            archive.Read(out PreText);
            archive.Read(out PostText);

            //--CWireDocument::Serialize
            archive.Read(out Text);

            if (ReadDocumentData)
            {
                // Only the top-level layout has a trailing CFormat object. Any other class name
                // throws.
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
        /// The top-level form, which reads the header and format as well.
        /// </summary>
        public void Read(MfcArchive archive)
        {
            this.Read(archive, true);
        }
    }
}
