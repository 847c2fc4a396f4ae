/*
 * Holds one set of formatting values for a stored entity, such as colors, font settings,
 * alignment, stroke, margins and size, and reports each change through PropertyChanged. Each
 * setter compares the incoming value with its backing field. Only when they differ does it store
 * the value and call OnPropertyChanged with the property's name, so reassigning an equal value
 * stays silent. JSON names come from the JsonProperty attributes and XML names from the XmlElement
 * attributes; StrokeDashArray is kept out of JSON. Clone returns a shallow copy, and ToString
 * renders all values, including the inherited Id, RuntimeId and Error, as one JSON-like line.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    /// <summary>
    /// Style entity.
    /// </summary>
    /// <seealso cref="BrilaRix.Model.PersistentEntity"/>
    /// <seealso cref="System.ICloneable"/>
    [Serializable]
    [System.Xml.Serialization.XmlType("style")]
    public class Style : PersistentEntity, ICloneable, INotifyPropertyChanged
    {
        #region [ Constructors ]

        /// <summary>
        /// Initializes a new instance of the <see cref="Style"/> class.
        /// </summary>
        public Style()
        {
            // This assignment goes through the FontSize setter, so OnPropertyChanged runs here.
            // Because that method is virtual, an override in a derived class executes before that
            // class's constructor body. The value 12 lies inside the 1 to 1638 range that the
            // validation attributes on FontSize require, so a fresh Style passes that check.
            this.FontSize = 12f;
        }

        #endregion
        #region [ Events ]

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region [ Properties ]

        /// <summary>
        /// Gets or sets the color of the label.
        /// </summary>
        /// <value>
        /// The color of the label.
        /// </value>
        [JsonProperty("labelColor")]
        public int LabelColor
        {
            // With no XmlElement attribute, XmlSerializer writes this value under the property
            // name LabelColor rather than a dashed lowercase name like the text properties use.
            // The same holds for PaperColor, Margins, Size, VerticalStretch, Border, Zoom and
            // BoxSizing.
            get
            {
                return this.labelColor;
            }
            set
            {
                // This is a plain int comparison: assigning the current value returns early, so
                // listeners only hear about real changes. Every setter below keeps the same order
                // of guard, then store, then notify. Storing before notifying lets handlers read
                // the new value back from the getter.
                if (this.labelColor == value)
                {
                    return;
                }

                this.labelColor = value;
                // The literal must match the property name exactly, since PropertyChangedEventArgs
                // carries only this name; renaming the property means changing this string as
                // well.
                this.OnPropertyChanged("LabelColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the paper.
        /// </summary>
        /// <value>
        /// The color of the paper.
        /// </value>
        [JsonProperty("paperColor")]
        public int PaperColor
        {
            get
            {
                return this.paperColor;
            }
            set
            {
                // PaperColor starts at 0 like LabelColor, since the constructor sets neither. An
                // int cannot be null, so there is no unset state distinct from 0.
                if (this.paperColor == value)
                {
                    return;
                }

                this.paperColor = value;
                this.OnPropertyChanged("PaperColor");
            }
        }

        [JsonProperty("margins")]
        public Margins Margins
        {
            get
            {
                return this.margins;
            }
            set
            {
                // Margins is compared with ==, so whether a new instance with equal content counts
                // as unchanged depends on the == that Margins defines. For a class without one
                // this is reference identity, and any new instance notifies.
                if (this.margins == value)
                {
                    return;
                }
                this.margins = value;
                this.OnPropertyChanged("Margins");
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        [JsonProperty("size")]
        public Size Size
        {
            get
            {
                return this.size;
            }
            set
            {
                // The same == rule as Margins applies here, using whatever equality Size defines.
                if (this.size == value)
                {
                    return;
                }
                this.size = value;
                this.OnPropertyChanged("Size");
            }
        }

        /// <summary>
        /// Gets or sets the weight of the font.
        /// </summary>
        /// <value>
        /// The weight of the font.
        /// </value>
        [JsonProperty("fontWeight")]
        [System.Xml.Serialization.XmlElement("font-weight")]
        public string FontWeight
        {
            get
            {
                return this.fontWeight;
            }
            set
            {
                // The static string.Equals compares ordinally and treats two nulls as equal.
                // Assigning null over null therefore raises nothing, while "Bold" over "bold"
                // counts as a change and notifies.
                if (string.Equals(this.fontWeight, value))
                {
                    return;
                }

                this.fontWeight = value;
                this.OnPropertyChanged("FontWeight");
            }
        }

        /// <summary>
        /// Gets or sets the style of the font.
        /// </summary>
        /// <value>
        /// The style of the font.
        /// </value>
        [JsonProperty("fontStyle")]
        [System.Xml.Serialization.XmlElement("font-style")]
        public string FontStyle
        {
            get
            {
                return this.fontStyle;
            }
            set
            {
                if (string.Equals(this.fontStyle, value))
                {
                    return;
                }

                this.fontStyle = value;
                this.OnPropertyChanged("FontStyle");
            }
        }

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>
        /// The color of the font.
        /// </value>
        [JsonProperty("color")]
        [System.Xml.Serialization.XmlElement("color")]
        public string Color
        {
            get
            {
                return this.color;
            }
            set
            {
                if (string.Equals(this.color, value))
                {
                    return;
                }

                this.color = value;
                this.OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        [JsonProperty("backgroundColor")]
        [System.Xml.Serialization.XmlElement("background-color")]
        public string BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                // No parsing or checks happen in these string setters, so any text is kept,
                // serialized and printed exactly as given.
                if (string.Equals(this.backgroundColor, value))
                {
                    return;
                }

                this.backgroundColor = value;
                this.OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Gets or sets the text decoration.
        /// </summary>
        /// <value>
        /// The text decoration.
        /// </value>
        [JsonProperty("textDecoration")]
        [System.Xml.Serialization.XmlElement("text-decoration")]
        public string TextDecoration
        {
            get
            {
                return this.textDecoration;
            }
            set
            {
                if (string.Equals(this.textDecoration, value))
                {
                    return;
                }

                this.textDecoration = value;
                this.OnPropertyChanged("TextDecoration");
            }
        }

        /// <summary>
        /// Gets or sets the vertical align.
        /// </summary>
        /// <value>
        /// The vertical align.
        /// </value>
        [JsonProperty("verticalAlign")]
        [System.Xml.Serialization.XmlElement("vertical-align")]
        public string VerticalAlign
        {
            get
            {
                return this.verticalAlign;
            }
            set
            {
                if (string.Equals(this.verticalAlign, value))
                {
                    return;
                }

                this.verticalAlign = value;
                this.OnPropertyChanged("VerticalAlign");
            }
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>
        /// The size of the font.
        /// </value>
        [JsonProperty("fontSize")]
        [Required(ErrorMessage = "Please enter font size.")]
        [RegularExpression(@"163[0-8]|16[0-2][0-9]|1[0-5]\d{2}|[1-9]\d{0,2}", ErrorMessage = "Font size should be from 1 to 1638")]
        [System.Xml.Serialization.XmlElement("font-size")]
        public float? FontSize
        {
            // The Required and RegularExpression attributes only act when a DataAnnotations
            // validator runs; this property itself accepts any value, including null, 0 or
            // negatives. RegularExpressionAttribute matches the value's text form against the
            // whole pattern. Its alternatives cover 1630 to 1638, 1600 to 1629, 1000 to 1599, and
            // 1 to 999 with no leading zero. So 12 passes via the last alternative and 1638 via
            // the first, while 0, 1639 and 12.5 fail, the last because no decimal point is
            // allowed.
            get
            {
                return this.fontSize;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the wrapped
                // floats, so setting null over null is silent while changing 12 to null notifies.
                if (System.Nullable.Equals(this.fontSize, value))
                {
                    return;
                }

                this.fontSize = value;
                this.OnPropertyChanged("FontSize");
            }
        }

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>
        /// The font family.
        /// </value>
        [JsonProperty("fontFamily")]
        [System.Xml.Serialization.XmlElement("font-family")]
        public string FontFamily
        {
            get
            {
                return this.fontFamily;
            }
            set
            {
                if (string.Equals(this.fontFamily, value))
                {
                    return;
                }

                this.fontFamily = value;
                this.OnPropertyChanged("FontFamily");
            }
        }

        /// <summary>
        /// Gets or sets the text align.
        /// </summary>
        /// <value>
        /// The text align.
        /// </value>
        [JsonProperty("textAlign")]
        [System.Xml.Serialization.XmlElement("text-align")]
        public string TextAlign
        {
            get
            {
                return this.textAlign;
            }
            set
            {
                if (string.Equals(this.textAlign, value))
                {
                    return;
                }

                this.textAlign = value;
                this.OnPropertyChanged("TextAlign");
            }
        }

        /// <summary>
        /// Gets or sets the letter spacing.
        /// </summary>
        /// <value>
        /// The letter spacing.
        /// </value>
        [JsonProperty("letterSpacing")]
        [System.Xml.Serialization.XmlElement("letter-spacing")]
        public string LetterSpacing
        {
            get
            {
                return this.letterSpacing;
            }
            set
            {
                if (string.Equals(this.letterSpacing, value))
                {
                    return;
                }

                this.letterSpacing = value;
                this.OnPropertyChanged("LetterSpacing");
            }
        }

        /// <summary>
        /// Gets or sets the height of the line.
        /// </summary>
        /// <value>
        /// The height of the line.
        /// </value>
        [JsonProperty("lineHeight")]
        [System.Xml.Serialization.XmlElement("line-height")]
        public string LineHeight
        {
            get
            {
                return this.lineHeight;
            }
            set
            {
                if (string.Equals(this.lineHeight, value))
                {
                    return;
                }

                this.lineHeight = value;
                this.OnPropertyChanged("LineHeight");
            }
        }

        /// <summary>
        /// Gets or sets the word wrap.
        /// </summary>
        /// <value>
        /// The word wrap.
        /// </value>
        [JsonProperty("wordWrap")]
        [System.Xml.Serialization.XmlElement("word-wrap")]
        public string WordWrap
        {
            get
            {
                return this.wordWrap;
            }
            set
            {
                if (string.Equals(this.wordWrap, value))
                {
                    return;
                }

                this.wordWrap = value;
                this.OnPropertyChanged("WordWrap");
            }
        }

        /// <summary>
        /// Gets or sets the vertical stretch.
        /// </summary>
        /// <value>
        /// The vertical stretch.
        /// </value>
        [JsonProperty("verticalStretch")]
        public float? VerticalStretch
        {
            get
            {
                return this.verticalStretch;
            }
            set
            {
                // Unlike FontSize, VerticalStretch carries no validation attributes, so any float
                // or null is accepted.
                if (System.Nullable.Equals(this.verticalStretch, value))
                {
                    return;
                }

                this.verticalStretch = value;
                this.OnPropertyChanged("VerticalStretch");
            }
        }

        /// <summary>
        /// Gets or sets the direction.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        /// <remarks>0 - left to right, 1 - right to left</remarks>
        [JsonProperty("direction")]
        [System.Xml.Serialization.XmlElement("direction")]
        public int? Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                // Nullable.Equals keeps null and 0 apart: changing an unset Direction to 0
                // notifies, and so does clearing 1 back to null.
                if (System.Nullable.Equals(this.direction, value))
                {
                    return;
                }

                this.direction = value;
                this.OnPropertyChanged("Direction");
            }
        }

        /// <summary>
        /// Gets or sets the text transform.
        /// </summary>
        /// <value>
        /// The text transform.
        /// </value>
        [JsonProperty("textTransform")]
        [System.Xml.Serialization.XmlElement("text-transform")]
        public string TextTransform
        {
            get
            {
                return this.textTransform;
            }
            set
            {
                if (string.Equals(this.textTransform, value))
                {
                    return;
                }

                this.textTransform = value;
                this.OnPropertyChanged("TextTransform");
            }
        }

        [JsonProperty("border")]
        public string Border
        {
            get
            {
                return this.border;
            }
            set
            {
                if (string.Equals(this.border, value))
                {
                    return;
                }

                this.border = value;
                // Border is serialized as one string; nothing here splits it into width, style or
                // color parts.
                this.OnPropertyChanged("Border");
            }
        }

        [JsonProperty("borderRadius")]
        [System.Xml.Serialization.XmlElement("border-radius")]
        public string BorderRadius
        {
            get
            {
                return this.borderRadius;
            }
            set
            {
                if (string.Equals(this.borderRadius, value))
                {
                    return;
                }

                this.borderRadius = value;
                this.OnPropertyChanged("BorderRadius");
            }
        }

        [JsonProperty("stroke")]
        [System.Xml.Serialization.XmlElement("stroke")]
        public string Stroke
        {
            get
            {
                return this.stroke;
            }
            set
            {
                if (string.Equals(this.stroke, value))
                {
                    return;
                }

                this.stroke = value;
                this.OnPropertyChanged("Stroke");
            }
        }

        [JsonProperty("strokeWidth")]
        [System.Xml.Serialization.XmlElement("stroke-width")]
        public float StrokeWidth   
        {
            get
            {
                return this.strokeWidth;
            }
            set
            {
                // StrokeWidth is a non-nullable float compared with ==. Since NaN never equals
                // itself, assigning NaN while the field already holds NaN notifies every time. The
                // field starts at 0, so ToString prints 0 rather than the blank shown for unset
                // nullable numbers.
                if (this.strokeWidth == value)
                {
                    return;
                }

                this.strokeWidth = value;
                this.OnPropertyChanged("StrokeWidth");
            }
        }

        /// <summary>
        /// JsonIgnore keeps this value out of Json.NET output and input, so it survives only in XML
        /// (as stroke-dasharray), in Clone and in ToString. An object read back from JSON leaves it
        /// null.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlElement("stroke-dasharray")]
        public string StrokeDashArray
        {
            get
            {
                return this.strokeDashArray;
            }
            set
            {
                if (string.Equals(this.strokeDashArray, value))
                {
                    return;
                }

                this.strokeDashArray = value;
                this.OnPropertyChanged("StrokeDashArray");
            }
        }

        [JsonProperty("zoom")]
        public string Zoom
        {
            get
            {
                return this.zoom;
            }
            set
            {
                if (string.Equals(this.zoom, value))
                {
                    return;
                }

                this.zoom = value;
                this.OnPropertyChanged("Zoom");
            }
        }

        [JsonProperty("boxSizing")]
        public string BoxSizing
        {
            get
            {
                return this.boxSizing;
            }
            set
            {
                if (string.Equals(this.boxSizing, value))
                {
                    return;
                }

                this.boxSizing = value;
                this.OnPropertyChanged("BoxSizing");
            }
        }
        #endregion
        #region [ Fields ]

        /// <summary>
        /// Backing fields start at their type defaults: 0 for the ints and strokeWidth, and null
        /// for everything else. The exception is fontSize, which the constructor sets to 12 through
        /// its property.
        /// </summary>
        private int labelColor;

        private int paperColor;

        private Margins margins;

        private Size size;

        private string fontWeight;

        private string fontStyle;

        private string color;

        private string backgroundColor;

        private string textDecoration;

        private string verticalAlign;

        private float? fontSize;

        private string fontFamily;

        private string textAlign;

        private string letterSpacing;

        private string lineHeight;

        private string wordWrap;

        private float? verticalStretch;

        private int? direction;

        private string textTransform;

        private string border;

        private string borderRadius;

        private string stroke;

        private float strokeWidth;

        private string strokeDashArray;

        private string zoom;

        private string boxSizing;


        #endregion
        #region [ ICloneable ]

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Cloned object.</returns>
        public object Clone()
        {
            // MemberwiseClone copies every field one level deep, inherited ones included. Strings
            // and numbers end up independent in effect, but Margins and Size, if reference types,
            // are shared with the original. The PropertyChanged delegate is copied too, so the
            // clone notifies the same subscribers.
            return this.MemberwiseClone();
        }

        #endregion
        #region [ INotifyPropertyChanged ]

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means that a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region [ Overridings ]

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Braces are doubled to emit literal ones, and InvariantCulture keeps 12.5 printed as
            // 12.5 in any locale. Null strings are replaced by the word null, which stays inside
            // the quotes, so FontWeight: "null" can mean either null or that text. Margins and
            // Size print a bare null. Nullable numbers are passed as they are and format as empty,
            // so an unset Direction shows as "Direction: ," while a new Style shows FontSize: 12.
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "{{T: \"Style\", LabelColor: {0}, PaperColor: {1}, Margins: {2}, Size: {3}, FontWeight: \"{4}\", FontStyle: \"{5}\", Color: \"{6}\", BackgroundColor: \"{7}\", TextDecoration: \"{8}\", VerticalAlign: \"{9}\", FontSize: {10}, FontFamily: \"{11}\", TextAlign: \"{12}\", LetterSpacing: \"{13}\", LineHeight: \"{14}\", WordWrap: \"{15}\", VerticalStretch: {16}, Direction: {17}, TextTransform: \"{18}\", Border: \"{19}\", BorderRadius: \"{20}\", Stroke: \"{21}\", StrokeWidth: {22}, StrokeDashArray: \"{23}\", Zoom: \"{24}\", BoxSizing: \"{25}\", Id: {26}, RuntimeId: \"{27}\", Error: \"{28}\"}}",
                this.LabelColor,
                this.PaperColor,
                this.Margins != null ? (object)this.Margins : "null",
                this.Size != null ? (object)this.Size : "null",
                this.FontWeight != null ? (object)this.FontWeight : "null",
                this.FontStyle != null ? (object)this.FontStyle : "null",
                this.Color != null ? (object)this.Color : "null",
                this.BackgroundColor != null ? (object)this.BackgroundColor : "null",
                this.TextDecoration != null ? (object)this.TextDecoration : "null",
                this.VerticalAlign != null ? (object)this.VerticalAlign : "null",
                this.FontSize,
                this.FontFamily != null ? (object)this.FontFamily : "null",
                this.TextAlign != null ? (object)this.TextAlign : "null",
                this.LetterSpacing != null ? (object)this.LetterSpacing : "null",
                this.LineHeight != null ? (object)this.LineHeight : "null",
                this.WordWrap != null ? (object)this.WordWrap : "null",
                this.VerticalStretch,
                this.Direction,
                this.TextTransform != null ? (object)this.TextTransform : "null",
                this.Border != null ? (object)this.Border : "null",
                this.BorderRadius != null ? (object)this.BorderRadius : "null",
                this.Stroke != null ? (object)this.Stroke : "null",
                this.StrokeWidth,
                this.StrokeDashArray != null ? (object)this.StrokeDashArray : "null",
                this.Zoom != null ?(object) this.Zoom : "null",
                this.BoxSizing != null ? (object)this.BoxSizing : "null",
                this.Id,
                this.RuntimeId != null ? (object)this.RuntimeId : "null",
                this.Error != null ? (object)this.Error : "null");
        }

        #endregion
    }
}
