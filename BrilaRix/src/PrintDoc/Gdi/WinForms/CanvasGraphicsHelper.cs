/*
 * Draws and fills rectangles with elliptical corners on a GDI+ Graphics through one shared, lazily
 * created instance. Both public methods build a closed GraphicsPath when both radii are positive
 * and fall back to a plain rectangle otherwise.
 */
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BrilaRix.PrintDoc.Gdi.WinForms
{
    public class CanvasGraphicsHelper
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// volatile together with the lock below gives double-checked creation, so at most one
        /// instance is made even when several threads read Instance at the same time.
        /// </summary>
        private static volatile CanvasGraphicsHelper _instance;

        public static CanvasGraphicsHelper Instance
        {
            get { 
                if(_instance == null)
                {
                    lock(SyncRoot)
                    {
                        if(_instance == null)
                        {
                            _instance = new CanvasGraphicsHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        public void DrawRoundedRectangle(Graphics graphics, Pen pen, Rect rectangle, double radiusX, double radiusY)
        {
            // A zero or negative radius on either axis means square corners, so the path is
            // skipped.
            if (radiusX > 0 && radiusY > 0)
            {
                GraphicsPath path = GetRoundedRectangle(rectangle, radiusX, radiusY);

                graphics.DrawPath(pen, path);
            }
            else
            {
                graphics.DrawRectangle(pen, (float)rectangle.X, (float)rectangle.Y,
                    (float)rectangle.Width, (float)rectangle.Height);
            }
        }

        public void FillRoundedRectangle(Graphics graphics, Brush brush, Rect rectangle, double radiusX, double radiusY)
        {
            if (radiusX > 0 && radiusY > 0)
            {
                GraphicsPath path = GetRoundedRectangle(rectangle, radiusX, radiusY);

                graphics.FillPath(brush, path);
            }
            else
            {
                graphics.FillRectangle(brush, ToRectangle(rectangle));
            }
        }

        private GraphicsPath GetRoundedRectangle(Rect rectangle, double radiusX, double radiusY)
        {
            GraphicsPath path = new GraphicsPath();

            // Radii are clamped to half the side so that opposite corner arcs never overlap: a
            // width of 40 with radiusX 30 uses 20.
            radiusX = radiusX > rectangle.Width / 2 ? rectangle.Width / 2 : radiusX;
            radiusY = radiusY > rectangle.Height / 2 ? rectangle.Height / 2 : radiusY;

            // Arcs go clockwise: top-left (180° to 270°), top-right (270° to 360°), bottom-right
            // (0° to 90°), bottom-left (90° to 180°). AddArc joins consecutive arcs with straight
            // edges, and CloseAllFigures adds the left edge. For (10,20,100,60) with radii 10 and
            // 5, the right-hand arcs sit in boxes starting at x 90, the bottom arcs at y 70, each
            // box 20 by 10.
            path.AddArc((float)rectangle.X,
                        (float)rectangle.Y,
                        (float)radiusX * 2,
                        (float)radiusY * 2,
                        180, 90);
            path.AddArc((float)rectangle.Width - (float)radiusX * 2 + (float)rectangle.X,
                        (float)rectangle.Y,
                        (float)radiusX * 2,
                        (float)radiusY * 2,
                        270, 90);
            path.AddArc((float)rectangle.Width - (float)radiusX * 2 + (float)rectangle.X,
                        (float)rectangle.Height - (float)radiusY * 2 + (float)rectangle.Y,
                        (float)radiusX * 2,
                        (float)radiusY * 2,
                        0, 90);
            path.AddArc((float)rectangle.X,
                        (float)rectangle.Height - (float)radiusY * 2 + (float)rectangle.Y,
                        (float)radiusX * 2,
                        (float)radiusY * 2,
                        90, 90);
            path.CloseAllFigures();

            return path;
        }

        private RectangleF ToRectangle(Rect rect)
        {
            return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
    }
}
