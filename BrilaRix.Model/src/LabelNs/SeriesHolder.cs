using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using BrilaRix.Model.Converters;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class SeriesHolder : ContentItem {
        private long? _seriesId;

        [JsonProperty("seriesId")]
        public long? SeriesId {
            get { return _seriesId; }
            set {
                if (Nullable.Equals(_seriesId, value)) return;
                _seriesId = value;
                OnPropertyChanged("SeriesId");
            }
        }

        private string _seriesUid;

        [JsonProperty("seriesUid")]
        public string SeriesUid {
            get { return _seriesUid; }
            set {
                if (string.Equals(_seriesUid, value, StringComparison.Ordinal)) return;
                _seriesUid = value;
                OnPropertyChanged("SeriesUid");
            }
        }

        private string _textValue;

        [JsonProperty("textValue")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string TextValue {
            get { return _textValue; }
            set {
                if (string.Equals(_textValue, value, StringComparison.Ordinal)) return;
                _textValue = value;
                OnPropertyChanged("TextValue");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitSeriesHolder(this);
        }

        public override bool IsEmpty() => string.IsNullOrEmpty(TextValue);

        /// <summary>
        /// Initializes new instance of <see cref="SeriesHolder"/> class.
        /// </summary>
        public SeriesHolder() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""SeriesHolder"", SeriesId: {0}, SeriesUid: ""{1}"", TextValue: ""{2}"", Id: {3}, X: {4}, Y: {5}, Width: {6}, Height: {7}, Angle: {8}, Style: {9}, Uid: ""{10}"", RefCount: {11}, RuntimeId: ""{12}"", Error: ""{13}""}}",
                this.SeriesId,
                this.SeriesUid
                ?? "null",
                this.TextValue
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
