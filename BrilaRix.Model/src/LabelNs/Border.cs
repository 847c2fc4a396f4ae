/*
 * Border model made of a corner radius and four optional pens, one per side, all bound to JSON
 * keys. Each setter raises PropertyChanged only when the value changes. Clone produces a border
 * whose pens are independent copies of this one's.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class Border : RuntimeEntity, INotifyPropertyChanged
    {
        [JsonProperty("radius")]
        public float Radius
        {
            get => _Radius;
            set
            {
                // Exact float comparison: any numeric change notifies, but since NaN never equals
                // NaN, assigning NaN notifies every time.
                if (_Radius == value) return;
                _Radius = value;
                OnPropertyChanged(nameof(Radius));
            }
        }
        float _Radius;

        [JsonProperty("leftBorder")]
        public Pen LeftBorder
        {
            get => _LeftBorder;
            set
            {
                // Pen defines no == operator here, so this compares references: assigning an
                // equal-valued but different Pen still notifies, while editing the current pen in
                // place raises only the pen's own event.
                if (_LeftBorder == value) return;
                _LeftBorder = value;
                OnPropertyChanged(nameof(LeftBorder));
            }
        }
        Pen _LeftBorder;

        [JsonProperty("rightBorder")]
        public Pen RightBorder
        {
            get => _RightBorder;
            set
            {
                if (_RightBorder == value) return;
                _RightBorder = value;
                OnPropertyChanged(nameof(RightBorder));
            }
        }
        Pen _RightBorder;

        [JsonProperty("topBorder")]
        public Pen TopBorder
        {
            get => _TopBorder;
            set
            {
                if (_TopBorder == value) return;
                _TopBorder = value;
                OnPropertyChanged(nameof(TopBorder));
            }
        }
        Pen _TopBorder;

        [JsonProperty("bottomBorder")]
        public Pen BottomBorder
        {
            get => _BottomBorder;
            set
            {
                if (_BottomBorder == value) return;
                _BottomBorder = value;
                OnPropertyChanged(nameof(BottomBorder));
            }
        }
        Pen _BottomBorder;

        public Border Clone()
        {
            // MemberwiseClone also copies the PropertyChanged delegate field, so the clone starts
            // with this border's subscribers, and the four assignments below notify them with the
            // clone as sender.
            var newBorder = (Border)this.MemberwiseClone();
            // Null sides stay null. Each present pen is replaced by its own copy, so editing a
            // side of the clone leaves the original untouched.
            newBorder.LeftBorder = this.LeftBorder != null ? this.LeftBorder.Clone() : null;
            newBorder.TopBorder = this.TopBorder != null ? this.TopBorder.Clone() : null;
            newBorder.RightBorder = this.RightBorder != null ? this.RightBorder.Clone() : null;
            newBorder.BottomBorder = this.BottomBorder != null ? this.BottomBorder.Clone() : null;

            return newBorder;
        }

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
