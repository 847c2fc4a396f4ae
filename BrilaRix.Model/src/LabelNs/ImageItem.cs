using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class ImageItem : ObjectItem, IPlaceholderCompatible {
        private string _title;

        [JsonProperty("title")]
        public string Title {
            get { return _title; }
            set {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _placeholderDescriptor;

        [JsonProperty("placeholderDescriptor")]
        public string PlaceholderDescriptor {
            get { return _placeholderDescriptor; }
            set {
                if (string.Equals(_placeholderDescriptor, value, StringComparison.Ordinal)) return;
                _placeholderDescriptor = value;
                OnPropertyChanged("PlaceholderDescriptor");
            }
        }

        private bool _isPlaceholder;

        [JsonProperty("isPlaceholder")]
        public bool IsPlaceholder {
            get { return _isPlaceholder; }
            set {
                if (_isPlaceholder == value) return;
                _isPlaceholder = value;
                OnPropertyChanged("IsPlaceholder");
            }
        }

        private string _src;

        [JsonProperty("src")]
        public string Src {
            get { return _src; }
            set {
                if (string.Equals(_src, value, StringComparison.Ordinal)) return;
                _src = value;
                OnPropertyChanged("Src");
            }
        }

        private string _blobId;

        [JsonProperty("blobId")]
        public string BlobId {
            get { return _blobId; }
            set {
                if (string.Equals(_blobId, value, StringComparison.Ordinal)) return;
                _blobId = value;
                OnPropertyChanged("BlobId");
            }
        }

        private int _invert;

        [JsonProperty("invert")]
        public int Invert {
            get { return _invert; }
            set {
                if (_invert == value) return;
                _invert = value;
                OnPropertyChanged("Invert");
            }
        }

        private bool _aspectRatio;

        [JsonProperty("aspectratio")]
        public bool AspectRatio {
            get { return _aspectRatio; }
            set {
                if (_aspectRatio == value) return;
                _aspectRatio = value;
                OnPropertyChanged("AspectRatio");
            }
        }

        private float? _originWidth;

        [JsonProperty("originWidth")]
        public float? OriginWidth {
            get { return _originWidth; }
            set {
                if (Nullable.Equals(_originWidth, value)) return;
                _originWidth = value;
                OnPropertyChanged("OriginWidth");
            }
        }

        private float? _originHeight;

        [JsonProperty("originHeight")]
        public float? OriginHeight {
            get { return _originHeight; }
            set {
                if (Nullable.Equals(_originHeight, value)) return;
                _originHeight = value;
                OnPropertyChanged("OriginHeight");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitImageItem(this);
        }

        /// <summary>
        /// Initializes new instance of <see cref="ImageItem"/> class.
        /// </summary>
        public ImageItem() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""ImageItem"", Src: ""{0}"", BlobId: ""{1}"", Invert: {2}, AspectRatio: {3}, OriginWidth: {4}, OriginHeight: {5}, NonPrintable: {6}, Inline: {7}, Opacity: {8}, FlipH: {9}, FlipV: {10}, Border: {11}, EditLockMode: {12}, Id: {13}, X: {14}, Y: {15}, Width: {16}, Height: {17}, Angle: {18}, Style: {19}, Uid: ""{20}"", RefCount: {21}, RuntimeId: ""{22}"", Error: ""{23}""}}",
                this.Src
                ?? "null",
                this.BlobId
                ?? "null",
                this.Invert,
                this.AspectRatio,
                this.OriginWidth,
                this.OriginHeight,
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
