using System.Dynamic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model
{
    /// <summary>
    /// Vykreslovaci data pro hrany nalepky. Na hrany se pozdeje nahrna nejvhodnejsi definice
    /// dle rozmeru nalepky, verze celni sazby ci jine volby
    /// </summary>
    public class BorderInfo
    {
        #region Helper
        /// <summary>
        /// Guards the two DynamicLabelStaticSize setters so that setting one updates the other once
        /// without recursing back.
        /// </summary>
        bool _suppressSync = false;
        #endregion // Helper

        #region Constructor
        /// <summary>
        /// Defaults give a 150 x 150 label with a 155 x 155 preview, 5 mm larger on each axis.
        /// </summary>
        public BorderInfo()
        {
            PreviewWidth = 155;
            PreviewHeight = 155;

            Width = 150;
            Height = 150;
        }
        public BorderInfo(Border BorderPrototype, bool ShowH, bool ShowV)
            : this()
        {
            this.BorderPrototype = BorderPrototype;
            this.ShowHCenter = ShowH;
            this.ShowVCenter = ShowV;
        }
        #endregion //Constructor


        /// <summary>
        /// Referencni popis hrany. Na hrany se pozdeje nahrna nejvhodnejsi definice
        /// dle rozmeru nalepky, verze celni sazby ci jine volby
        /// </summary>
        public virtual Border BorderPrototype { get; set; }
        public virtual Pen HCenter { get; set; }
        public virtual Pen VCenter { get; set; }

        /// <summary>
        /// vyska preview nalepky v mm
        /// </summary>
        public virtual float PreviewHeight { get; set; }
        /// <summary>
        /// Sirka preview nalepky v mm
        /// </summary>
        public virtual float PreviewWidth { get; set; }

        /// <summary>
        /// Vyska nalepky v mm
        /// </summary>
        public virtual float Height { get; set; }
        /// <summary>
        /// Sirka nalepky v mm
        /// </summary>
        public virtual float Width { get; set; }

        /// <summary>
        /// Indikuje, zda se maji vykreslovat i vnitrni vertikalni linky
        /// </summary>
        public virtual bool ShowVCenter { get; set; }
        /// <summary>
        /// Indikuje, zda se maji vykreslovat i vnitrni horizontalni linky
        /// </summary>
        public virtual bool ShowHCenter { get; set; }

        /// <summary>
        /// Always reports inches, whatever size fields are set.
        /// </summary>
        public virtual Unit CurrentMeasurementUnit { get { return BrilaRix.Model.Unit.Inches; } }

        private float _dynamicLabelStaticSize;
        /// <summary>
        /// Size in inches; setting it also stores the millimetre value, for example 2 gives 50.8.
        /// </summary>
        public virtual float DynamicLabelStaticSize
        {
            get
            {
                return _dynamicLabelStaticSize;
            }
            set
            {
                // Equal values return early, so no sync runs and nothing loops when the mirrored
                // setter writes back the same number.
                if (_dynamicLabelStaticSize != value)
                {
                    _dynamicLabelStaticSize = value;

                    if (!_suppressSync)
                    {
                        // Raised before the mirror write so the other setter stores its value
                        // without writing this one again.
                        _suppressSync = true;
                        DynamicLabelStaticSizeInMm = value * 25.4f;
                        _suppressSync = false;
                    }
                }
            }
        }

        private float _dynamicLabelStaticSizeInMm;
        /// <summary>
        /// Size in millimetres, kept in step with DynamicLabelStaticSize by dividing by 25.4; 50.8
        /// gives 2.
        /// </summary>
        public virtual float DynamicLabelStaticSizeInMm
        {
            get
            {
                return _dynamicLabelStaticSizeInMm;
            }
            set
            {
                // Float division and multiplication may not round-trip exactly, but the guard flag
                // stops any ping-pong regardless.
                if (_dynamicLabelStaticSizeInMm != value)
                {
                    _dynamicLabelStaticSizeInMm = value;

                    if (!_suppressSync)
                    {
                        _suppressSync = true;
                        DynamicLabelStaticSize = value / 25.4f;
                        _suppressSync = false;
                    }
                }
            }
        }

        public Format CurrentFormat { get; set; }
    }
}
