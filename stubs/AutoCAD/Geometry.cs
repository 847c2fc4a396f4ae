// Stand-in for Autodesk.AutoCAD.Geometry.Point3d (AutoCAD .NET API): a point in drawing
// coordinates.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() => $"({X},{Y},{Z})";
    }
}
