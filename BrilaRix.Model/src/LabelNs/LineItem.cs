using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using BrilaRix.Model.DocumentNs;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class LineItem : ObjectItem {
        private string _pattern;

        [JsonProperty("pattern")]
        public string Pattern {
            get { return _pattern; }
            set {
                if (string.Equals(_pattern, value, StringComparison.Ordinal)) return;
                _pattern = value;
                OnPropertyChanged("Pattern");
            }
        }

        private float? _x2;

        [JsonProperty("x2")]
        public float? X2 {
            get { return _x2; }
            set {
                if (Nullable.Equals(_x2, value)) return;
                _x2 = value;
                OnPropertyChanged("X2");
            }
        }

        private float? _y2;

        [JsonProperty("y2")]
        public float? Y2 {
            get { return _y2; }
            set {
                if (Nullable.Equals(_y2, value)) return;
                _y2 = value;
                OnPropertyChanged("Y2");
            }
        }

        private ArrowInfo _startArrow;

        [JsonProperty("start-arrow")]
        public ArrowInfo StartArrow {
            get { return _startArrow; }
            set {
                if (ReferenceEquals(_startArrow, value)) return;
                _startArrow = value;
                OnPropertyChanged("StartArrow");
            }
        }

        private ArrowInfo _endArrow;

        [JsonProperty("end-arrow")]
        public ArrowInfo EndArrow {
            get { return _endArrow; }
            set {
                if (ReferenceEquals(_endArrow, value)) return;
                _endArrow = value;
                OnPropertyChanged("EndArrow");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitLineItem(this);
        }

        /// <summary>
        /// Initializes new instance of <see cref="LineItem"/> class.
        /// </summary>
        public LineItem() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""LineItem"", Pattern: ""{0}"", X2: {1}, Y2: {2}, StartArrow: {3}, EndArrow: {4}, NonPrintable: {5}, Inline: {6}, Opacity: {7}, FlipH: {8}, FlipV: {9}, Border: {10}, EditLockMode: {11}, Id: {12}, X: {13}, Y: {14}, Width: {15}, Height: {16}, Angle: {17}, Style: {18}, Uid: ""{19}"", RefCount: {20}, RuntimeId: ""{21}"", Error: ""{22}""}}",
                this.Pattern
                ?? "null",
                this.X2,
                this.Y2,
                (object)this.StartArrow
                ?? "null",
                (object)this.EndArrow
                ?? "null",
                this.NonPrintable,
                this.Inline,
                this.Opacity,
                this.FlipH,
                this.FlipV,
                (object)this.Border
                ?? "null",
                (object)this.EditLockMode
                ?? "null",
                this.Id,
                this.X,
                this.Y,
                this.Width,
                this.Height,
                this.Angle,
                (object)this.Style
                ?? "null",
                this.Uid
                ?? "null",
                this.RefCount,
                this.RuntimeId
                ?? "null",
                this.Error
                ?? "null");
        }
    }
}
