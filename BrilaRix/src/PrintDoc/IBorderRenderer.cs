/*
 * Draws a border inside the given bounds on a canvas and returns a rectangle.
 */
using BrilaRix.Model.LabelNs;
using System.Windows;

namespace BrilaRix.PrintDoc
{
    public interface IBorderRenderer
    {
        Rect Render(Gdi.ICanvas canvas, Rect bounds, Border border);
    }
}
