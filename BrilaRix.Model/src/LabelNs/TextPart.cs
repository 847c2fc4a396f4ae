using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using System.Xml.Serialization;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class TextPart : ContentItem {
        private string _text;

        [JsonProperty("text")]
        [XmlElement("text")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string Text {
            get { return _text; }
            set {
                if (string.Equals(_text, value, StringComparison.Ordinal)) return;
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitTextPart(this);
        }

        public override bool IsEmpty() => string.IsNullOrEmpty(Text);

        /// <summary>
        /// Initializes new instance of <see cref="TextPart"/> class.
        /// </summary>
        public TextPart() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""TextPart"", Text: ""{0}"", Id: {1}, X: {2}, Y: {3}, Width: {4}, Height: {5}, Angle: {6}, Style: {7}, Uid: ""{8}"", RefCount: {9}, RuntimeId: ""{10}"", Error: ""{11}""}}",
                this.Text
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
