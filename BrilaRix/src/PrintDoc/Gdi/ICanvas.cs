/*
 * A drawing surface for print rendering that draws lines, shapes, text and images with pens and
 * brushes it creates itself. The Push methods add opacity, clip or transform state, and Pop
 * removes it. As an IGraphicResource, a canvas is disposable and exposes its native object.
 */
using BrilaRix.Model;
using System.Windows;
using System.Windows.Media;

namespace BrilaRix.PrintDoc.Gdi
{
    public interface ICanvas : IGraphicResource
    {
        void DrawLine(IPen pen, Point point0, Point point1);
        void DrawRectangle(IBrush brush, IPen pen, Rect rectangle);
        void DrawText(string text, FontInfo fontInfo, Point origin);
        void DrawRoundedRectangle(IBrush brush, IPen pen, Rect rectangle, double radiusX, double radiusY);
        void DrawEllipse(IBrush brush, IPen pen, Point center, double radiusX, double radiusY);
        void DrawImage(ImageSource imageSource, Rect rectangle);

        void PushOpacity(double opacity, BrilaRix.Model.Size size);
        void PushClip(Geometry clipGeometry);
        void PushTransform(System.Windows.Media.Transform transform);
        void Pop();

        /// <summary>
        /// The style argument is optional and is null when left out.
        /// </summary>
        IPen CreatePen(System.Windows.Media.Color color, double thickness, string style = null);
        IBrush CreateBrush(System.Windows.Media.Color color);
    }
}
