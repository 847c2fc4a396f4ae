/*
 * Holds a whole label document. Read fills only the header values and the format from the contents
 * archive. The permanent, range and per-label lists stay empty until a reader fills them from
 * other storage elements.
 */
using System;
using System.Collections.Generic;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class PanMarkLabelDocument
    {
        public List<Item> PermanentItemList
        {
            get;
            set;
        }

        public List<Item> RangesItemList
        {
            get;
            set;
        }

        public List<PanMarkLabel> LabelList
        {
            get;
            set;
        }

        public int DocumentVersion;
               
        public string OperatorMsg;
        
        public int OperatorSymbol;

        public int LabelCount;
        
        public double TopOrigin;
        
        public double LeftOrigin;

        public int LastItemId;

        public Model.General.PanMarkFormat Format;


        /// <summary>
        /// All three lists are created here so the reader can append to them directly.
        /// </summary>
        public PanMarkLabelDocument()
        {
            this.PermanentItemList = new List<Item>();
            this.LabelList = new List<PanMarkLabel>();
            this.RangesItemList = new List<Item>();
        }

        public void Read(MfcArchive archive)
        {
            archive.Read(out this.DocumentVersion);
            archive.Read(out this.OperatorMsg);
            archive.Read(out this.OperatorSymbol);
            archive.Read(out this.LabelCount);
            archive.Read(out this.TopOrigin);
            archive.Read(out this.LeftOrigin);
            archive.Read(out this.LastItemId);

            // After the seven header values the stream must hold a CFormat object. Any other class
            // name means the layout is not the expected one, and reading stops with an exception.
            string currentClass = archive.ReadNextObjectClass();
            if (!"CFormat".Equals(currentClass))
            {
                throw new PanMarkFileProcessingException("Expected object for label document is CFormat, but found:" + currentClass);
            }
            this.Format = new Model.General.PanMarkFormat();
            this.Format.Read(archive);
            

        }
    }
}
