/*
 * Holds one text entity's string, with position, creation time and height each nullable so they
 * can be absent.
 */
using Autodesk.AutoCAD.Geometry;

namespace CADConnect.Models
{
    public class TextEntityInfo
    {
        public string Text {  get; set; }
        public Point3d? Position { get; set; }
        public long? CreatedTime { get; set; }
        public double? Height { get; set; }
    }
}
