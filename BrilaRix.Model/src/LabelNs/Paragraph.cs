using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using System.Linq;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class Paragraph : ContentItem {
        private List<ContentItem> _content;

        [JsonProperty("content")]
        public List<ContentItem> Content {
            get { return _content; }
            set {
                if (_content == value) return;
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitParagraph(this);
        }

        public override bool IsEmpty() => Content == null || Content.All(x => x.IsEmpty());

        /// <summary>
        /// Initializes new instance of <see cref="Paragraph"/> class.
        /// </summary>
        public Paragraph() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""Paragraph"", Content: {0}, Id: {1}, X: {2}, Y: {3}, Width: {4}, Height: {5}, Angle: {6}, Style: {7}, Uid: ""{8}"", RefCount: {9}, RuntimeId: ""{10}"", Error: ""{11}""}}",
                this.Content == null
                ? "null"
                : string.Concat("[", string.Join(", ", from object o in this.Content select o == null
                ? "null"
                : string.Format(CultureInfo.InvariantCulture, "{0}", o)), "]"),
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
