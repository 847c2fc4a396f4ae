/*
 * Draws a table item onto the rendering canvas. DrawItem first runs PrepareCells, which fills
 * empty grid slots with placeholders that take their borders from neighbouring cells. It also
 * expands spanning cells into marker parts, keeps each anchor cell's original border in Borders
 * and gives every cell its X/Y offset. It then walks the grid row by row: each anchor cell's
 * content goes to the content visitor, shrunk inside its border, and every cell's edge lines are
 * drawn here. LineDrawing sorts a cell's edge lines by pen thickness so thicker lines are painted
 * last. Preparation changes Item.Cells in place, so the grid is no longer as it was loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using BrilaRix.CommonUtils;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc;
using BrilaRix.PrintDoc.Gdi;

using Point=System.Windows.Point;

namespace BrilaRix.PrintDoc {
  public class TableRenderer : FloatItemRenderer<TableItem> {
    /// <summary>
    /// When set, DrawItem overlays the row and column lines in red after the table is drawn.
    /// </summary>
    protected bool IsRenderDebugGrid = false;

    protected IContentItemVisitor ContentItemVisitor {
      get; set;
    }

    /// <summary>
    /// Cloned to fill null grid slots, and also returned by FindNotNullCell when no non-null
    /// neighbour exists, so its border pens are what an edge cell inherits.
    /// </summary>
    protected CellItem EmptyCellPrototype = new CellItem() {
      Border = new Border()
    };

    /// <summary>
    /// Keyed "row,col", holding a copy of each anchor cell's border taken before
    /// HandleCompositeCell rewrites it; AdjustBoundsToBorder reads it to inset the content.
    /// </summary>
    protected Dictionary<string, Border> Borders = new Dictionary<string, Border>();
    protected PenUtil PenUtil = PenUtil.GetInstance();

    protected TableRenderer() : base() {

    }

    public TableRenderer(RenderingContext renderingContext, TableItem item, Model.Style style, IContentItemVisitor contentItemVisitor) : base(renderingContext, item, style) {
      this.ContentItemVisitor = contentItemVisitor;
    }

    /// <summary>
    /// Cells must be laid out by PrepareCells before drawing, because the loop below relies on
    /// every slot being non-null and having X/Y set.
    /// </summary>
    protected override void DrawItem() {
      if(Item.Cells == null)
        return;

      PrepareCells();

      for(int i = 0; i < Item.Rows; i++) {
        for(int j = 0; j < Item.Cols; j++) {
          var cell = Item.Cells[i][j];
          if(!IsCompositeCellPart(cell)) { // Skip the composite cell expect the first
            var cellBounds = new Rect(new Point(cell.X.GetValueOrDefault(), cell.Y.GetValueOrDefault()), GetCellSize(j, i));
            cellBounds = AdjustBoundsToBorder(cellBounds, i, j);
            DrawCellItem(cell, cellBounds);
          }
          // Borders are drawn for every slot, including span parts, since each part carries the
          // outer edge of the spanned area that falls on it.
          DrawBorder(i, j);
        }
      }

      if(IsRenderDebugGrid) {
        RenderDebugGrid();
      }
    }

    protected void RenderDebugGrid() {
      ICanvas canvas = RenderingContext.Canvas;
      IPen pen = PenUtil.CreatePen(canvas,
        new Model.LabelNs.Pen() {
          Color = PenUtil.CreateColor(System.Windows.Media.Colors.Red),
          Thickness = 0.03f,
          Pattern = PenPattern.Double
        });
      // Each horizontal line is drawn at the top of a row and each vertical line at the left of a
      // column, then the offset advances by that row's height or column's width.
      float curX = 0f;
      float curY = 0f;
      float width = Item.Width.GetValueOrDefault();
      float height = Item.Height.GetValueOrDefault();
      foreach(float h in Item.RowHeight) {
        //horizontal line
        canvas.DrawLine(pen, new Point(0, curY), new Point(width, curY));
        curY += h;
      }

      foreach(float w in Item.ColWidth) {
        //vertical line
        canvas.DrawLine(pen, new Point(curX, 0), new Point(curX, height));
        curX += w;
      }
    }
    /// <summary>
    /// Pens thinner than 1e-05 count as absent, so a zero-thickness border is not drawn.
    /// </summary>
    protected bool IsValidPen(Model.LabelNs.Pen pen) {
      return pen != null && pen.Thickness > 1e-05;
    }

    protected void DrawBorder(int row, int col) {
      ICanvas canvas = RenderingContext.Canvas;
      CellItem cell = Item.Cells[row][col];
      if(cell.Border == null)
        return;
      double halfTopThickness = _getHalfThickness(cell.Border.TopBorder);
      double halfBottomThickness = _getHalfThickness(cell.Border.BottomBorder);
      double halfLeftThickness = _getHalfThickness(cell.Border.LeftBorder);
      double halfRightThickness = _getHalfThickness(cell.Border.RightBorder);
      // Each edge is lengthened by half the thickness of the edges that cross it, so the corners
      // meet. With a 0.2 left pen and a 0.4 top pen, the top line starts at x - 0.1.
      List<LineDrawing> lineDrawingList = new List<LineDrawing>();
      if(IsValidPen(cell.Border.TopBorder)) { //Top Border
        Model.LabelNs.Pen topPen = cell.Border.TopBorder;
        double x = cell.X.GetValueOrDefault();
        double y = cell.Y.GetValueOrDefault();
        lineDrawingList.Add(new LineDrawing() {
          Pen = PenUtil.CreatePen(canvas, topPen),
          Canvas = canvas,
          Start = new Point(x - halfLeftThickness, y),
          End = new Point(x + Item.ColWidth[col] + halfRightThickness, y)
        });
      }

      if(IsValidPen(cell.Border.BottomBorder)) { //Bottom Border
        Model.LabelNs.Pen bottomPen = cell.Border.BottomBorder;
        double x = cell.X.GetValueOrDefault();
        double y = cell.Y.GetValueOrDefault() + Item.RowHeight[row];
        lineDrawingList.Add(new LineDrawing() {
          Pen = PenUtil.CreatePen(canvas, bottomPen),
          Canvas = canvas,
          Start = new Point(x - halfLeftThickness, y),
          End = new Point(x + Item.ColWidth[col] + halfRightThickness, y)
        });
      }

      if(IsValidPen(cell.Border.LeftBorder)) { //Left Border
        Model.LabelNs.Pen leftPen = cell.Border.LeftBorder;
        double x = cell.X.GetValueOrDefault();
        double y = cell.Y.GetValueOrDefault();
        lineDrawingList.Add(new LineDrawing() {
          Pen = PenUtil.CreatePen(canvas, leftPen),
          Canvas = canvas,
          Start = new Point(x, y - halfTopThickness),
          End = new Point(x, y + Item.RowHeight[row] + halfBottomThickness)
        });
      }

      if(IsValidPen(cell.Border.RightBorder)) { //Right Border
        Model.LabelNs.Pen rightPen = cell.Border.RightBorder;
        double x = cell.X.GetValueOrDefault() + Item.ColWidth[col];
        double y = cell.Y.GetValueOrDefault();
        lineDrawingList.Add(new LineDrawing() {
          Pen = PenUtil.CreatePen(canvas, rightPen),
          Canvas = canvas,
          Start = new Point(x, y - halfTopThickness),
          End = new Point(x, y + Item.RowHeight[row] + halfBottomThickness)
        });
      }

      // Ascending by pen thickness, so the thickest edge is painted over the thinner ones where
      // they cross.
      lineDrawingList.Sort();
      foreach(LineDrawing lineDrawing in lineDrawingList) {
        lineDrawing.Draw();
      }
    }

    /// <summary>
    /// A null pen gives 0, so a missing edge adds no corner extension or inset.
    /// </summary>
    public double _getHalfThickness(Model.LabelNs.Pen pen) {
      return pen?.Thickness / 2.0f ?? 0;
    }

    /// <summary>
    /// Moves each side of the anchor cell's rectangle inward by half its border thickness, so the
    /// content stays clear of lines centred on the cell edges. With left 0.4 and right 0.2, X grows
    /// by 0.2 and Width shrinks by 0.3.
    /// </summary>
    protected Rect AdjustBoundsToBorder(Rect bounds, int row, int col) {
      Border border;
      if(Borders.TryGetValue(row.ToString() + "," + col.ToString(), out border)) {
        double halfTopThickness = _getHalfThickness(border.TopBorder);
        double halfBottomThickness = _getHalfThickness(border.BottomBorder);
        double halfLeftThickness = _getHalfThickness(border.LeftBorder);
        double halfRightThickness = _getHalfThickness(border.RightBorder);
        bounds.X += halfLeftThickness;
        bounds.Y += halfTopThickness;
        bounds.Width -= (halfLeftThickness + halfRightThickness);
        bounds.Height -= (halfTopThickness + halfBottomThickness);
      }
      return bounds;
    }

    /// <summary>
    /// Anchors are handled the first time they are reached, so their span parts fill later slots
    /// before the loop gets to them. Those slots are then non-null and keep no inherited
    /// placeholder borders.
    /// </summary>
    protected virtual void PrepareCells() {
      Point curPoint = new Point();
      for(int i = 0; i < Item.Rows; i++) {
        for(int j = 0; j < Item.Cols; j++) {
          AdjustNullCell(i, j);
          CellItem cellItem = Item.Cells[i][j];
          if(cellItem == null) {
            cellItem = new CellItem() {
              Border = new Border()
            };
            Item.Cells[i][j] = cellItem;
          }

          if(!IsCompositeCellPart(cellItem)) {
            HandleCompositeCell(cellItem, i, j); //Firt time meet this cell item
          }
          cellItem.X = (float?)curPoint.X;
          cellItem.Y = (float?)curPoint.Y;
          // The offset is stored before it advances, so each cell gets the left edge of its
          // column; after the last column X goes back to 0 for the next row.
          if(j == Item.Cols - 1) {
            curPoint.X = 0;
          } else {
            curPoint.X += Item.ColWidth[j];
          }
        }
        curPoint.Y += Item.RowHeight[i];
      }
    }

    /// <summary>
    /// A null slot becomes a copy of the prototype. Each side takes a copy of the facing pen of the
    /// nearest non-null cell in that direction, so shared edges stay drawn.
    /// </summary>
    protected void AdjustNullCell(int row, int col) {
      if(Item.Cells[row][col] != null)
        return;
      CellItem emptyCell = (CellItem)EmptyCellPrototype.Clone();
      Item.Cells[row][col] = emptyCell;
      CellItem leftCell = FindNotNullCell(row, col, -1, 0);
      emptyCell.Border.LeftBorder = ClonePen(leftCell.Border.RightBorder);
      CellItem rightCell = FindNotNullCell(row, col, 1, 0);
      emptyCell.Border.RightBorder = ClonePen(rightCell.Border.LeftBorder);
      CellItem topCell = FindNotNullCell(row, col, 0, -1);
      emptyCell.Border.TopBorder = ClonePen(topCell.Border.BottomBorder);
      CellItem bottomCell = FindNotNullCell(row, col, 0, 1);
      emptyCell.Border.BottomBorder = ClonePen(bottomCell.Border.TopBorder);
    }

    protected Model.LabelNs.Pen ClonePen(Model.LabelNs.Pen pen) {
      if(pen == null)
        return null;
      return pen.Clone();
    }

    /// <summary>
    /// Steps one slot at a time along a single axis, either dx or dy but not both, from the
    /// neighbour outward until it leaves the grid. If no cell is found it returns the prototype.
    /// The result is given an empty Border when it has none, so callers can read its pens without a
    /// null check.
    /// </summary>
    protected virtual CellItem FindNotNullCell(int row, int col, int dx, int dy) {
      DebugUtil.GetInstance().Assert(dx != 0 || dy != 0, "");
      DebugUtil.GetInstance().Assert(dx == 0 || dy == 0, "");
      CellItem result = EmptyCellPrototype;
      if(dx != 0) {
        for(int tempCol = col + dx; tempCol >= 0 && tempCol < Item.Cols; tempCol += dx) {
          CellItem cell = Item.Cells[row][tempCol];
          if(cell != null) {
            result = cell;
            break;
          }
        }
      } else {
        for(int tempRow = row + dy; tempRow >= 0 && tempRow < Item.Rows; tempRow += dy) {
          CellItem cell = Item.Cells[tempRow][col];
          if(cell != null) {
            result = cell;
            break;
          }
        }
      }

      if(result.Border == null) {
        result.Border = new Border();
      }
      return result;
    }

    protected void HandleCompositeCell(CellItem cellItem, int row, int col) {
      // The copy is taken before the loop below replaces cellItem.Border, so the full original
      // border survives in Borders.
      Border border = cellItem.Border?.Clone();
      if(border != null) {
        Borders[row.ToString() + "," + col.ToString()] = border;
      }

      // Zero or negative spans count as 1.
      int colspan = Math.Max(1, cellItem.Colspan);
      int rowspan = Math.Max(1, cellItem.Rowspan);
      for(int i = 0; i < colspan; i++) {
        for(int j = 0; j < rowspan; j++) {
          CellItem item;
          if(i == 0 && j == 0) {
            item = cellItem; //Self
          } else if(Item.Cells[row + j][col + i] != null) {
            continue; //Avoid overwrite
          } else {
            item = CreateCellPart();
            Item.Cells[row + j][col + i] = item;
          }
          // Each covered slot keeps only the outer edges of the spanned block. With colspan 2 and
          // rowspan 1, the left slot gets top, bottom and left, and the right slot gets top,
          // bottom and right.
          if(border != null) {
            item.Border = new Border();
            if(j == 0) {
              item.Border.TopBorder = border.TopBorder;
            }
            if(j == rowspan - 1) {
              item.Border.BottomBorder = border.BottomBorder;
            }
            if(i == 0) {
              item.Border.LeftBorder = border.LeftBorder;
            }
            if(i == colspan - 1) {
              item.Border.RightBorder = border.RightBorder;
            }
          }
        }
      }
    }

    /// <summary>
    /// Span parts are marked by Id -1, which CreateCellPart sets.
    /// </summary>
    protected bool IsCompositeCellPart(CellItem cellItem) {
      return cellItem.Id == -1;
    }

    protected CellItem CreateCellPart() {
      CellItem result = new CellItem();
      result.Id = -1;
      return result;
    }


    /// <summary>
    /// Sums the widths and heights of the spanned columns and rows. With colspan 2 and column
    /// widths 10 and 15, the width is 25.
    /// </summary>
    protected Size GetCellSize(int col, int row) {
      float totalWidth = 0f;
      float totalHeight = 0f;
      var cellItem = Item.Cells[row][col];
      float colspan = cellItem.Colspan > 0 ? cellItem.Colspan : 1;
      float rowspan = cellItem.Rowspan > 0 ? cellItem.Rowspan : 1;
      for(int i = 0; i < colspan; i++) {
        totalWidth += Item.ColWidth[col + i];
      }
      for(int j = 0; j < rowspan; j++) {
        totalHeight += Item.RowHeight[row + j];
      }
      return new Size(totalWidth, totalHeight);
    }

    /// <summary>
    /// Works on a copy with its border removed, so the visitor draws only the content. The table
    /// draws borders itself, and the shared grid cell is left as it was.
    /// </summary>
    protected virtual void DrawCellItem(CellItem cellItem, Rect cellBounds) {
      cellItem = (CellItem)cellItem.Clone();
      cellItem.X = (float)cellBounds.X;
      cellItem.Y = (float)cellBounds.Y;
      cellItem.Width = (float)cellBounds.Width;
      cellItem.Height = (float)cellBounds.Height;

      var originBorder = cellItem.Border;
      cellItem.Border = null;
      ContentItemVisitor.visitCellItem(cellItem);
      cellItem.Border = originBorder;
    }
    /// <summary>
    /// Left empty so the item's frame is not drawn; table borders come from the per-cell
    /// DrawBorder.
    /// </summary>
    protected override void DrawBorder(Rect bounds) {
      return;
    }
  }

  class LineDrawing : IComparable<LineDrawing> {
    public IPen Pen { get; set; }

    public Point Start { get; set; }

    public Point End { get; set; }

    public ICanvas Canvas { get; set; }

    public void Draw() {
      Canvas.DrawLine(Pen, Start, End);
    }

    /// <summary>
    /// Compares by the created IPen's thickness, which sets the drawing order in DrawBorder.
    /// </summary>
    public int CompareTo(LineDrawing other) {
      return Pen.Thickness.CompareTo(other.Pen.Thickness);
    }
  }
}
