using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Model.LabelNs {
    [Serializable]
    public class TableItem : ObjectItem {
        private int _rows;

        [JsonProperty("rows")]
        [Range(1, 100)]
        public int Rows {
            get { return _rows; }
            set {
                if (_rows == value) return;
                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        private int _cols;

        [JsonProperty("cols")]
        [Range(1, 100)]
        public int Cols {
            get { return _cols; }
            set {
                if (_cols == value) return;
                _cols = value;
                OnPropertyChanged("Cols");
            }
        }

        private float[] _colWidth;

        [JsonProperty("colWidth")]
        public float[] ColWidth {
            get { return _colWidth; }
            set {
                _colWidth = value;
                OnPropertyChanged("ColWidth");
            }
        }

        private float[] _rowHeight;

        [JsonProperty("rowHeight")]
        public float[] RowHeight {
            get { return _rowHeight; }
            set {
                _rowHeight = value;
                OnPropertyChanged("RowHeight");
            }
        }

        private CellItem[][] _cells;

        [JsonProperty("cells")]
        public CellItem[][] Cells {
            get { return _cells; }
            set {
                _cells = value;
                OnPropertyChanged("Cells");
            }
        }

        public override void accept(IContentItemVisitor visitor) {
            visitor.visitTableItem(this);
        }

        /// <summary>
        /// Initializes new instance of <see cref="TableItem"/> class.
        /// </summary>
        public TableItem() {
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        [GeneratedCode("Fody.ToString", "1.7.2.0")]
        [DebuggerNonUserCode]
        public override string ToString() {
            return string.Format(
                CultureInfo.InvariantCulture,
                @"{{T: ""TableItem"", Rows: {0}, Cols: {1}, ColWidth: {2}, RowHeight: {3}, Cells: {4}, NonPrintable: {5}, Inline: {6}, Opacity: {7}, FlipH: {8}, FlipV: {9}, Border: {10}, EditLockMode: {11}, Id: {12}, X: {13}, Y: {14}, Width: {15}, Height: {16}, Angle: {17}, Style: {18}, Uid: ""{19}"", RefCount: {20}, RuntimeId: ""{21}"", Error: ""{22}""}}",
                this.Rows,
                this.Cols,
                (object)this.ColWidth
                ?? "null",
                (object)this.RowHeight
                ?? "null",
                (object)this.Cells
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
