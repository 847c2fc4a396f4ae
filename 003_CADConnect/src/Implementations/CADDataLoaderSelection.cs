using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using System.Collections.Generic;

namespace CADConnect.Implementations
{
    internal class CADDataLoaderSelection: CADDataLoader
    {
        /// <summary>
        /// Object ids the selection-based loader works from.
        /// </summary>
        private List<ObjectId> objectIds = new List<ObjectId>();
    }
}
