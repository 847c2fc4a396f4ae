/*
 * Holds the fields that every label item shares and reads them from an MFC-style archive in a
 * fixed order. Subclasses override Read and call it first, then read their own fields from the
 * position where it stops. Changing the order or type of any read here shifts every subclass's
 * data.
 */
using System;
using BrilaRix.Runtime.Panmark.Archive;
using BrilaRix.Runtime.Panmark.Utils;
using BrilaRix.Runtime.Panmark.Model.General;

namespace BrilaRix.Runtime.Panmark.Model
{
    public class Item
    {

        public int Id;

        public Rect Rect;

        public int From;

        public int To;

        public int Range;

        public bool Active;

        public bool Modified;

        public Model.General.Justify Justify;

        public Alignment Alignment;

        public Sizing Sizing;


        public virtual void Read(MfcArchive archive)
        {
            // The read order is the stream layout: id, rectangle, the three range values, two
            // flags, then three enum values decoded by the converter.
            archive.Read(out this.Id);
            this.Rect = new Rect();
            this.Rect.Read(archive);
            archive.Read(out this.From);
            archive.Read(out this.To);
            archive.Read(out this.Range);
            archive.Read(out this.Active);
            archive.Read(out this.Modified);
            this.Justify = PanMarkEnumConverter.ReadJustify(archive);
            this.Alignment = PanMarkEnumConverter.ReadAlign(archive);
            this.Sizing = PanMarkEnumConverter.ReadSizing(archive);
        }
    }
}
