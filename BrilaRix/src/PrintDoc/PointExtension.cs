/*
 * Returns a new Point offset by x and y; Point is a struct, so the caller's value stays as it was.
 */
using System.Windows;

namespace BrilaRix.PrintDoc
{
    public static class PointExtension
    {
        public static Point MoveByVector(this Point rect, double x, double y)
        {
            return new Point(rect.X + x, rect.Y + y);
        }
    }
}
