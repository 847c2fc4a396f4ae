/*
 * Stroke description made of a thickness, an integer colour and a pattern. Setters raise
 * PropertyChanged only when the value differs, and the pattern is read and written through a
 * custom JSON converter. Border holds one of these per side and copies them with Clone.
 */
using System;
using System.ComponentModel;
using BrilaRix.Model.Converters;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class Pen : INotifyPropertyChanged
    {
        public Pen()
        {
        }

        /// <summary>
        /// Parameter names shadow the properties, hence the this. prefixes. Because assignment goes
        /// through the setters, values are change-checked, but no subscriber can exist yet to be
        /// notified.
        /// </summary>
        public Pen(float Thickness, int Color, PenPattern Pattern) : this()
        {
            this.Thickness = Thickness;
            this.Color = Color;
            this.Pattern = Pattern;
        }

        [JsonProperty("thickness")]
        public float Thickness
        {
            get => (_Thickness);
            set
            {
                if (_Thickness == value) return;
                _Thickness = value;
                OnPropertyChanged("Thickness");
            }
        }

        float _Thickness;

        [JsonProperty("color")]
        public int Color
        {
            get => (_Color);
            set
            {
                if (_Color == value) return;
                _Color = value;
                OnPropertyChanged("Color");
            }
        }

        int _Color;

        [JsonProperty("pattern")]
        [JsonConverter(typeof(PenPatternEnumConverter))]
        public PenPattern Pattern
        {
            get => (_Pattern);
            set
            {
                if (_Pattern == value) return;
                _Pattern = value;
                OnPropertyChanged("Pattern");
            }
        }

        PenPattern _Pattern;

        public Pen Clone()
        {
            // A shallow copy: Thickness and Color are copied by value. The PropertyChanged
            // delegate field is copied as well, so the clone shares this pen's current
            // subscribers.
            return (Pen)this.MemberwiseClone();
        }

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
