/*
 * Reads a barcode item record in three parts: the generic item fields, a counted list of info
 * entries whose concrete type comes from a class name stored before each one, and then the barcode
 * settings. Each info subclass reads its own fields around the shared Location value, and the
 * order differs by subclass. An info class name that CreateByClassName does not recognise stops
 * the read with an exception.
 */
using System;
using System.Collections.Generic;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;
using BrilaRix.Runtime.Panmark.Model.General;

namespace BrilaRix.Runtime.Panmark.Model.Items
{
    public class BarcodeItem : GenericItem
    {
        public bool PropmptOperator;
        
        public RotateFlags Rotation;

        public List<Info> Infos;

        public Units Units;

        public int Range;

        public int AllowDuplicates;

        public string Database;

        public string FontName;

        public int HumanWhere;

        public int FontSize;

        public int FontStyle;

        public int Symbology;

        public int Supplement;

        public int PDFSecurity;

        public double Width;

        public double Height;

        public int Ratio;

        public int Alignment;

        public UInt32 BCForeColor;

        public int PrinterResolution;

        public int CheckSum;

        public int VAlign;

        public int HAlign;

        public uint DatabaseID;

        public int ChangeResolution;

        public override void Read(MfcArchive archive)
        {
            base.Read(archive);
            archive.Read(out this.PropmptOperator);
            this.Rotation = PanMarkEnumConverter.ReadRotate(archive);
            // The count read here sets how many entries follow. Each entry starts with its class
            // name, which picks the type before that entry's fields are read.
            uint infoCount = archive.ReadListCount();
            this.Infos = new List<Info>((int)infoCount);
            for (int i = 0; i < infoCount; i++)
            {
                string infoClass = archive.ReadNextObjectClass();
                Info info = this.CreateByClassName(infoClass);
                info.Read(archive);
                this.Infos.Add(info);
            }

            this.Units = PanMarkEnumConverter.ReadUnits(archive);
            archive.Read(out this.Range);
            archive.Read(out this.AllowDuplicates);
            archive.Read(out this.Database);
            archive.Read(out this.FontName);
            // Removes every NUL character, so a name stored with a trailing zero, such as
            // "Arial\0", becomes "Arial".
            this.FontName = this.FontName.Replace(new string('\0', 1), string.Empty);
            archive.Read(out this.HumanWhere);
            archive.Read(out this.FontSize);
            archive.Read(out this.FontStyle);
            archive.Read(out this.Symbology);
            archive.Read(out this.Supplement);
            archive.Read(out this.PDFSecurity);

            archive.Read(out this.Width);
            archive.Read(out this.Height);
            archive.Read(out this.Ratio);
            archive.Read(out this.Alignment);
            // HumanWhere is read a second time here. This later value replaces the one read above,
            // and both reads stay in place so the stream position matches the layout.
            archive.Read(out this.HumanWhere);
            archive.Read(out this.BCForeColor);
            archive.Read(out this.PrinterResolution);
            archive.Read(out this.CheckSum);
            archive.Read(out this.DatabaseID);
            archive.Read(out this.VAlign);
            archive.Read(out this.HAlign);
            archive.Read(out this.ChangeResolution);

        }

        /// <summary>
        /// Maps an archived info class name to a new, empty instance. Matching is exact and
        /// case-sensitive, and any other name throws PanMarkFileProcessingException, which stops
        /// the whole item read.
        /// </summary>
        protected Info CreateByClassName(string className)
        {
            if(className.Equals("CStringInfo"))
            {
                return new StringInfo();
            }

            if (className.Equals("CODBCInfo"))
            {
                return new ODBCInfo();
            }

            if (className.Equals("CControlInfo"))
            {
                return new ControlInfo();
            }

            if (className.Equals("CSeriesInfo"))
            {
                return new SeriesInfo();
            }

            throw new PanMarkFileProcessingException("Unknown class for barcode info:" + className);
        }
    }

    

    /// <summary>
    /// Base class for barcode info entries. Location is the only shared field, and each subclass
    /// decides whether to read it before or after its own data.
    /// </summary>
    public abstract class Info
    {
        public int Location;

        public virtual void Read(MfcArchive archive)
        {
            archive.Read(out this.Location);
        }
    }

    public class StringInfo : Info
    {
        public string Text;

        public bool Closed;
        

        /// <summary>
        /// The stream order for this entry is text, then location, then the closed flag, so
        /// base.Read sits between the two own reads.
        /// </summary>
        public override void Read(MfcArchive archive)
        {
            archive.Read(out this.Text);
            base.Read(archive);
            archive.Read(out this.Closed);
        }
    }

    public class ControlInfo : Info
    {
        public int ControlChar;

        /// <summary>
        /// The control character comes before the location in the stream, so base.Read is called
        /// second.
        /// </summary>
        public override void Read(MfcArchive archive)
        {
            archive.Read(out this.ControlChar);
            base.Read(archive);
        }
    }
}
