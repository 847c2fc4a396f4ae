using Autodesk.AutoCAD.Geometry;

namespace CADConnect.Extensions
{
    public static class Point3dExtensions
    {
        /// <summary>
        /// Moves a point given inside a block definition to where the block reference places it;
        /// only the insertion point is applied, not the reference's rotation or scale.
        /// </summary>
        public static Point3d OffsetBy(this Point3d point, Point3d insertionPoint)
        {
            return new Point3d(point.X + insertionPoint.X, point.Y + insertionPoint.Y, point.Z + insertionPoint.Z);
        }
    }
}
