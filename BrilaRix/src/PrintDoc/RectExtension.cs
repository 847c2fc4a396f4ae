/*
 * Extension helpers for WPF Rect that return center coordinates and a copy moved by an offset.
 */
using System.Windows;

namespace BrilaRix.PrintDoc
{
    public static class RectExtension
    {
        public static double CenterX(this Rect rect)
        {
            return rect.Left + rect.Width/2;
        }

        public static double CenterY(this Rect rect)
        {
            return rect.Top + rect.Height/2;
        }

        public static Rect MoveByVector(this Rect rect, double x, double y)
        {
            // Returns a new Rect; the original is unchanged because Rect is a value type.
            return new Rect(rect.X + x, rect.Y + y, rect.Width, rect.Height);
        }
    }
}
