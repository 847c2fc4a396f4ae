/*
 * Keeps the editor's border settings, a Border value, a SelectionMode and two float limits, as
 * observable state for data binding. Each setter stores a new value and raises PropertyChanged
 * with the property's name, but returns early when the value is equal, so repeated assignments
 * raise nothing. The JsonProperty attributes give Newtonsoft.Json the lower-case keys value, mode,
 * maxRadius and maxSize.
 */
using System;
using System.ComponentModel;
using BrilaRix.Model.LabelNs;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelEditor
{
    [Serializable]
    public class BorderState : RuntimeEntity, System.ComponentModel.INotifyPropertyChanged
    {
        private Border _Value;
        private SelectionMode _Mode;
        private float _MaxRadius;
        private float _MaxSize;

        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not written
        /// out with the object.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Public properties

        [JsonProperty("value")]
        public virtual Border Value
        {
            get { return _Value; }
            set
            {
                // Uses Border's == operator, which is reference equality unless Border overloads
                // it.
                if (_Value == value)
                    return;
                _Value = value;
                OnPropertyChanged("Value");
            }
        }
        [JsonProperty("mode")]
        public virtual SelectionMode Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode == value)
                    return;
                _Mode = value;
                OnPropertyChanged("Mode");
            }
        }

        [JsonProperty("maxRadius")]
        public float MaxRadius
        {
            get { return _MaxRadius; }
            set
            {
                // Exact float comparison: NaN never equals itself, so assigning NaN again still
                // raises the event.
                if (_MaxRadius == value)
                    return;
                _MaxRadius = value;
                OnPropertyChanged("MaxRadius");
            }
        }

        [JsonProperty("maxSize")]
        public float MaxSize
        {
            get { return _MaxSize; }
            set
            {
                if (_MaxSize == value)
                    return;
                _MaxSize = value;
                OnPropertyChanged("MaxSize");
            }
        }

        #endregion Public properties

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public BorderState()
        {
        }
    }

}
