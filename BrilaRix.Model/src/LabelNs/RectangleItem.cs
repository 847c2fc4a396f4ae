using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class RectangleItem : ObjectItem {
        private float _radius;

        [JsonProperty("radius")]
        public float Radius {
            get { return _radius; }
            set {
                if (_radius == value) return;
                _radius = value;
                OnPropertyChanged("Radius");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitRectangleItem(this);
        }

        /// <summary>
        /// Initializes new instance of <see cref="RectangleItem"/> class.
        /// </summary>
        public RectangleItem() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""RectangleItem"", Radius: {0}, NonPrintable: {1}, Inline: {2}, Opacity: {3}, FlipH: {4}, FlipV: {5}, Border: {6}, EditLockMode: {7}, Id: {8}, X: {9}, Y: {10}, Width: {11}, Height: {12}, Angle: {13}, Style: {14}, Uid: ""{15}"", RefCount: {16}, RuntimeId: ""{17}"", Error: ""{18}""}}",
                this.Radius,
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
