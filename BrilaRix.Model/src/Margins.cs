using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Model {
    [Serializable]
    public class Margins : RuntimeEntity, INotifyPropertyChanged {
        float top;
        float bottom;
        float left;
        float right;

        [Range(0, 1000000)]
        [JsonProperty("top")]
        public float Top {
            get { return top; }
            set {
                if (top == value)
                    return;

                top = value;
                OnPropertyChanged(nameof(Top));
            }
        }

        [Range(0, 1000000)]
        [JsonProperty("bottom")]
        public float Bottom {
            get { return bottom; }
            set {
                if (bottom == value)
                    return;

                bottom = value;
                OnPropertyChanged(nameof(Bottom));
            }
        }

        [Range(0, 1000000)]
        [JsonProperty("left")]
        public float Left {
            get { return left; }
            set {
                if (left == value)
                    return;

                left = value;
                OnPropertyChanged(nameof(Left));
            }
        }

        [Range(0, 1000000)]
        [JsonProperty("right")]
        public float Right {
            get { return right; }
            set {
                if (right == value)
                    return;

                right = value;
                OnPropertyChanged(nameof(Right));
            }
        }

        public Margins Clone() {
            return (Margins)this.MemberwiseClone();
        }

        #region INotifyPropertyChanged Members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public override string ToString() {
            return FormattableString.Invariant($"{{T: \"Margins\", Top: {Top}, Bottom: {Bottom}, Left: {Left}, Right: {Right}, RuntimeId: \"{RuntimeId ?? "null"}\", Error: \"{Error ?? "null"}\"}}");
        }
    }
}
