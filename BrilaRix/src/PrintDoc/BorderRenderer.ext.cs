/*
 * Draws the four sides of a border as separate strokes of one rounded rectangle, each clipped to
 * its own region so that sides with different pens meet along diagonals at the corners. Render
 * takes the outer bounds and works out each side's half pen thickness. For every side with a
 * usable pen it builds a clip polygon, draws the whole rounded rectangle through that clip and
 * pops the clip again. It returns the bounds shrunk by each side's full thickness, which is the
 * area left for content.
 */
using System.Windows;
using System.Windows.Media;
using BrilaRix.PrintDoc.Gdi;
using BrilaRix.PrintDoc.Utils;
using Border = BrilaRix.Model.LabelNs.Border;
using Pen = BrilaRix.Model.LabelNs.Pen;

namespace BrilaRix.PrintDoc
{
    /// <summary>
    /// Used as one shared instance through GetInstance; the constructor is protected.
    /// </summary>
    public class BorderRendererEx : IBorderRenderer
    {
        public static IBorderRenderer GetInstance()
        {
            return Instance;
        }

        protected BorderRendererEx()
        { }

        public Rect Render(ICanvas canvas, Rect bounds, Border border)
        {
            //calculate border points 
            var result = bounds;
            // A missing pen counts as zero thickness, so that side does not shift the corners of
            // its neighbours.
            var topThickness = _getHalfThickness(border.TopBorder);
            var bottomThickness = _getHalfThickness(border.BottomBorder);
            var leftThickness = _getHalfThickness(border.LeftBorder);
            var rightThickness = _getHalfThickness(border.RightBorder);

            // This first inset puts result on the centre line of each stroke, and the second inset
            // at the end puts it on the inner edge. For bounds (0,0,100,50) with every side 4
            // thick, result is (2,2,96,46) here and (4,4,92,42) when returned.
            result.X += leftThickness;
            result.Y += topThickness;
            result.Width -= leftThickness + rightThickness;
            result.Height -= topThickness + bottomThickness;

            if (_isPenValid(border.LeftBorder))
            {
                var pen = PenUtil.CreatePen(canvas, border.LeftBorder);

                // The points form a trapezoid, with two corners on the stroke's outer edge and two
                // on its inner edge. Its slanted ends split each corner square between this side
                // and the adjacent one.
                var pt1 = result.TopLeft.MoveByVector(-leftThickness, -topThickness);
                var pt2 = result.TopLeft.MoveByVector(leftThickness, topThickness);
                var pt3 = result.BottomLeft.MoveByVector(leftThickness, -bottomThickness);
                var pt4 = result.BottomLeft.MoveByVector(-leftThickness, bottomThickness);

                // When the slanted ends cross and the border is rounded, the crossing point
                // replaces the inner corners. This gives a triangle, which is intersected with the
                // bounds shifted outward on this side by half its thickness.
                var intercectionPoint = MathUtil.GetIntercectionPoint(pt1, pt2, pt3, pt4);

                var clipRect = bounds.MoveByVector(-leftThickness, 0.0d);

                var geometry = intercectionPoint != null && border.Radius > 0 ? _createGeometry(clipRect, pt1, intercectionPoint.Value, pt4) : _createGeometry(null, pt1, pt2, pt3, pt4);
          
                // Each PushClip is matched by a Pop before the next side, so one side's clip never
                // limits another side.
                canvas.PushClip(geometry);
                _internalDrawBorder(canvas, bounds, border.Radius, pen);
                canvas.Pop();
            }

            //top border
            if (_isPenValid(border.TopBorder))
            {
                var pen = PenUtil.CreatePen(canvas, border.TopBorder);

                var pt1 = result.TopLeft.MoveByVector(leftThickness, topThickness);
                var pt2 = result.TopLeft.MoveByVector(-leftThickness, -topThickness);
                var pt3 = result.TopRight.MoveByVector(rightThickness, -topThickness);
                var pt4 = result.TopRight.MoveByVector(-rightThickness, topThickness);

                var intercectionPoint = MathUtil.GetIntercectionPoint(pt1, pt2, pt3, pt4); ;

                var clipRect = bounds.MoveByVector(0.0d, -topThickness);                

                var geometry = intercectionPoint != null && border.Radius > 0 ? _createGeometry(clipRect, pt2, pt3, intercectionPoint.Value) : _createGeometry(null, pt1, pt2, pt3, pt4);

                canvas.PushClip(geometry);
                _internalDrawBorder(canvas, bounds, border.Radius, pen);
                canvas.Pop();
            }

            //right border
            if (_isPenValid(border.RightBorder))
            {
                var pen = PenUtil.CreatePen(canvas, border.RightBorder);

                var pt1 = result.TopRight.MoveByVector(-rightThickness, topThickness);
                var pt2 = result.TopRight.MoveByVector(rightThickness, -topThickness);
                var pt3 = result.BottomRight.MoveByVector(rightThickness, bottomThickness);
                var pt4 = result.BottomRight.MoveByVector(-rightThickness, -bottomThickness);

                var intercectionPoint = MathUtil.GetIntercectionPoint(pt1, pt2, pt3, pt4); ;

                var clipRect = bounds.MoveByVector(rightThickness, 0.0d);
                var geometry = intercectionPoint != null && border.Radius > 0 ? _createGeometry(clipRect, pt2, pt3, intercectionPoint.Value) : _createGeometry(null, pt1, pt2, pt3, pt4);

                canvas.PushClip(geometry);
                _internalDrawBorder(canvas, bounds, border.Radius, pen);
                canvas.Pop();
            }

            if (_isPenValid(border.BottomBorder))
            {
                var pen = PenUtil.CreatePen(canvas, border.BottomBorder);

                var pt1 = result.BottomLeft.MoveByVector(-leftThickness, bottomThickness);
                var pt2 = result.BottomLeft.MoveByVector(leftThickness, -bottomThickness);

                var pt3 = result.BottomRight.MoveByVector(-rightThickness, -bottomThickness);
                var pt4 = result.BottomRight.MoveByVector(rightThickness, bottomThickness);

                var intercectionPoint = MathUtil.GetIntercectionPoint(pt1, pt2, pt3, pt4); ;

                var clipRect = bounds.MoveByVector(0, bottomThickness);

                var geometry = intercectionPoint != null && border.Radius > 0 ? _createGeometry(clipRect, pt1, intercectionPoint.Value, pt4) : _createGeometry(null, pt1, pt2, pt3, pt4);

                canvas.PushClip(geometry);
                _internalDrawBorder(canvas, bounds, border.Radius, pen);
                canvas.Pop();
            }

            result.X += leftThickness;
            result.Y += topThickness;
            result.Width -= leftThickness + rightThickness;
            result.Height -= topThickness + bottomThickness;

            return result;
        }

        #region Methods

        /// <summary>
        /// Half the pen thickness, because a stroke is centred on its path and extends half its
        /// width to each side.
        /// </summary>
        public double _getHalfThickness(Pen pen)
        {
            return pen == null ? 0.0d : pen.Thickness / 2;
        }

        public void _internalDrawBorder(ICanvas canvas, Rect bounds, float radius, IPen pen)
        {
           canvas.DrawRoundedRectangle(null, pen, bounds, radius, radius);
        }

        /// <summary>
        /// Builds a closed polygon from the points in order and, when a rectangle is given,
        /// intersects the polygon with it. At least one point is needed because points[0] is the
        /// start.
        /// </summary>
        public Geometry _createGeometry(Rect? rect, params Point[] points)
        {
            var polyline = new PolyLineSegment(points, false);
            var pathFigure = new PathFigure { IsClosed = true };
            pathFigure.StartPoint = points[0];
            pathFigure.Segments.Add(polyline);
            var pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);
            if (rect.HasValue)
            {
                var rectGeometry = new RectangleGeometry(rect.Value);
                return new CombinedGeometry(GeometryCombineMode.Intersect, pathGeometry, rectGeometry);
            }
            return pathGeometry;
        }

        /// <summary>
        /// A side is drawn only when it has a pen with positive thickness.
        /// </summary>
        public bool _isPenValid(Pen pen)
        {
            return pen != null && pen.Thickness > 0;
        }

        #endregion

        #region Fields

        protected static IBorderRenderer Instance = new BorderRendererEx();
        protected PenUtil PenUtil = PenUtil.GetInstance();
        protected MathUtil MathUtil = MathUtil.GetInstance();

        #endregion
    }

}
