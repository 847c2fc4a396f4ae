/*
 * Holds the settings for drawing a border: a prototype Border, pens and visibility flags for the
 * horizontal and vertical centre lines, preview and actual sizes, a dynamic-label size and a
 * format. The three-argument constructor chains to the parameterless one, so its size defaults are
 * already in place before the prototype and flags are assigned.
 */
using System.Runtime.Remoting;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Model
{
    public class BorderInfo
    {
        public BorderInfo() 
        {
            // The preview defaults to 155 by 155, which is 5 more in each direction than the 150
            // by 150 Width and Height.
            this.PreviewWidth = 155;
            this.PreviewHeight = 155;
            this.Width = 150;
            this.Height = 150;
        }

        public BorderInfo(Border BorderPrototype, bool ShowH, bool ShowV) : this()
        {
            this.BorderPrototype = BorderPrototype;
            this.ShowHCenter = ShowH;
            this.ShowVCenter = ShowV;
        }
        virtual public Border BorderPrototype { get; set; }
        virtual public Pen HCenter { get; set; }
        virtual public Pen VCenter { get; set; }
        virtual public float PreviewHeight { get; set; }
        virtual public float PreviewWidth { get; set; }
        virtual public float Height { get; set; }
        virtual public float Width { get; set; }
        virtual public bool ShowVCenter { set; get; }
        virtual public bool ShowHCenter { set; get; }
        virtual public float DynamicLabelStaticSize { get; set; }
        public Format CurrentFormat { get; set; }
}
}
