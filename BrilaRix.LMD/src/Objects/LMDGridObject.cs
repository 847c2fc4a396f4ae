/*
 * Parses a table record and converts it into a TableItem. The record holds column widths, row
 * heights and a matrix of per-cell line settings. Counts read from the stream are checked against
 * the bytes left before any array is sized, so a corrupt count fails with InvalidDataException.
 * Each GridElement describes only its cell's right and bottom lines and fill. Conversion places
 * these into the cell grid, then overwrites the outer edges with one shared frame pen when a frame
 * colour is set.
 */
using System;
using System.IO;

using BrilaRix.Model.LabelNs;
using BrilaRix.Model;

namespace BrilaRix.LMD.Objects {
    /// <summary>
    /// Reads one cell record of 36 bytes, or 44 when flag bit 1 adds an extra 8-byte block.
    /// </summary>
    class GridElement : LMDBaseReader {
        public bool HasExtraBlock { get; set; }
        public float RightLineThickness { get; set; }
        public ELinePattern RightLinePattern { get; set; }
        public int? RightLineColor { get; set; }
        public float BottomLineThickness { get; set; }
        public ELinePattern BottomLinePattern { get; set; }
        public int? BottomLineColor { get; set; }
        public int? CellFillColor { get; set; }

        public GridElement(BinaryReader rd) : base(rd) {
            Skip(4);
            var flag = Byte();
            this.HasExtraBlock = (flag & 0x02) != 0;
            Skip(1);
            if (this.HasExtraBlock) {
                Skip(8);
            }
            this.RightLineThickness = Float();
            this.RightLinePattern = (ELinePattern)Byte();
            Skip(3);
            this.RightLineColor = Color();
            Skip(2);
            this.BottomLineThickness = Float();
            this.BottomLinePattern = (ELinePattern)Byte();
            Skip(3);
            this.BottomLineColor = Color();
            this.CellFillColor = Color();
        }

        /// <summary>
        /// Builds a cell with only right and bottom borders. Top and left are set only by the
        /// table's frame pen, and only on the first row and first column.
        /// </summary>
        internal CellItem BrilaRixObject(ref LMDErrorList messages) {
            CellItem item = new CellItem();
            item.Border = new Border();
            item.Border.RightBorder = new Pen();
            item.Border.RightBorder.Thickness = LMDBaseReader.MilliMetersToPoints(this.RightLineThickness);
            if (this.RightLineColor != null) {
                item.Border.RightBorder.Color = this.RightLineColor.Value;
            }
            item.Border.RightBorder.Pattern = LMDBaseReader.LinePatternToPenPattern(this.RightLinePattern, ref messages);
            item.Border.BottomBorder = new Pen();
            item.Border.BottomBorder.Thickness = LMDBaseReader.MilliMetersToPoints(this.BottomLineThickness);
            if (this.BottomLineColor != null) {
                item.Border.BottomBorder.Color = this.BottomLineColor.Value;
            }
            item.Border.BottomBorder.Pattern = LMDBaseReader.LinePatternToPenPattern(this.BottomLinePattern, ref messages);
            item.Style = new Style();
            if (this.CellFillColor != null) {
                item.Style.BackgroundColor = "#" + this.CellFillColor.Value.ToString("X6");
            }
            return item;
        }
    }
    class LMDGridObject : LMDBaseObject {
        public float OuterFrameThickness { get; set; }
        public ELinePattern OuterFrameLinePattern { get; set; }
        public int? OuterFrameColor { get; set; }
        public float CornerAngle { get; set; }
        public float[] RowHeight;
        public float[] ColumnWidth;
        public GridElement[,] elements { get; set; }

        public LMDGridObject(BinaryReader rd) : base(rd) {
            Skip(9);
            this.TopLeftLeft = Float();
            Skip(2);
            this.TopLeftTop = Float();
            Skip(4);
            this.BottomRightLeft = Float();
            Skip(2);
            this.BottomRightTop = Float();
            Skip(6);
            this.OuterFrameThickness = Float();
            this.OuterFrameLinePattern = (ELinePattern)Byte();
            Skip(3);
            this.OuterFrameColor = Color();
            Skip(2);
            this.CornerAngle = Float();
            Skip(4);
            // The first count sizes ColumnWidth. Each entry is 2 padding bytes plus a 4-byte
            // value, which gives the 6 bytes per item passed to CheckCount.
            int sizeRow = Int();
            CheckCount(rd, sizeRow, 6);
            this.ColumnWidth = new float[sizeRow];
            for (int i = 0; i < sizeRow; i++) {
                Skip(2);
                this.ColumnWidth[i] = Float();
            }
            Skip(4);
            // The second count sizes RowHeight, using the same 6-byte entries.
            int sizeCol = Int();
            CheckCount(rd, sizeCol, 6);
            this.RowHeight = new float[sizeCol];
            for (int i = 0; i < sizeCol; i++) {
                Skip(2);
                this.RowHeight[i] = Float();
            }
            Skip(4);
            int nRow = Int();
            Skip(4);
            int nCol = Int();
            // The cell matrix must cover at least the declared rows and columns, because
            // conversion indexes elements[i, j] for every row height and column width.
            if (nRow < 0 || nCol < 0 || nRow < this.RowHeight.Length || nCol < this.ColumnWidth.Length) {
                throw new InvalidDataException("Invalid grid dimensions");
            }
            // The product is taken as long so large dimensions cannot overflow int; 36 is the
            // smallest cell record size.
            CheckCount(rd, (long)nRow * nCol, 36);
            this.elements = new GridElement[nRow, nCol];
            for (int i = 0; i < nRow; i++) {
                for (int j = 0; j < nCol; j++) {
                    elements[i, j] = new GridElement(rd);
                }
            }
        }

        /// <summary>
        /// Rejects negative counts, and on seekable streams rejects counts whose minimum byte size
        /// exceeds what remains. For example, 100 bytes left at 6 bytes per item allows at most 16
        /// items. Non-seekable streams get only the sign check.
        /// </summary>
        private static void CheckCount(BinaryReader rd, long count, long bytesPerItem) {
            if (count < 0) {
                throw new InvalidDataException("Invalid grid size");
            }
            Stream s = rd.BaseStream;
            if (s.CanSeek && count > (s.Length - s.Position) / bytesPerItem) {
                throw new InvalidDataException("Grid size exceeds file length");
            }
        }

        internal override ContentItem BrilaRixObject(ref global::BrilaRix.Model.Document document, ref LMDErrorList messages) {
            TableItem item = new TableItem();
            this.FillInBrilaRix(item, ref messages);
            item.Cols = this.ColumnWidth.Length;
            item.Rows = this.RowHeight.Length;
            item.ColWidth = ColumnWidth;
            item.RowHeight = RowHeight;

            // The frame pen exists only when a frame colour is stored; without one, the outer
            // edges keep the cells' own lines.
            Pen p = null;
            if (this.OuterFrameColor != null) {
                if (this.CornerAngle != 0) {
                    messages.Add("Outer frame border corners are unsupported in grid objects");
                }
                p = new Pen() {
                    Pattern = LMDBaseReader.LinePatternToPenPattern(this.OuterFrameLinePattern, ref messages),
                    Thickness = LMDBaseReader.MilliMetersToPoints(this.OuterFrameThickness),
                    Color = this.OuterFrameColor.Value
                };
            }

            // The table size comes from the width and height arrays, not from nRow and nCol, so
            // any extra stored cells are ignored.
            item.Cells = new CellItem[item.Rows][];
            for (int i = 0; i < item.Rows; i++) {
                item.Cells[i] = new CellItem[item.Cols];
                for (int j = 0; j < item.Cols; j++) {
                    item.Cells[i][j] = elements[i, j].BrilaRixObject(ref messages);
                    // Width and height are copied as read, without point conversion.
                    item.Cells[i][j].Width = item.ColWidth[j];
                    item.Cells[i][j].Height = item.RowHeight[i];
                    // The shared frame pen replaces edge borders. For example, in a 2×3 table,
                    // cell [0][2] gets the frame on its top and right and keeps its own bottom
                    // line.
                    if (p != null) {
                        if (i == 0) {
                            item.Cells[i][j].Border.TopBorder = p;
                        }
                        if (i == item.Rows - 1) {
                            item.Cells[i][j].Border.BottomBorder = p;
                        }
                        if (j == 0) {
                            item.Cells[i][j].Border.LeftBorder = p;
                        }
                        if (j == item.Cols - 1) {
                            item.Cells[i][j].Border.RightBorder = p;
                        }
                    }
                }
            }


            return item;
        }
    }
}
