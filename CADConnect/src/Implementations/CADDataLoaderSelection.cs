using Autodesk.AutoCAD.ApplicationServices;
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

        /// <summary>
        /// Takes the selection made before the command, else asks for one; a cancelled prompt
        /// leaves no entities to read.
        /// </summary>
        public CADDataLoaderSelection()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult result = ed.SelectImplied();
            if (result.Status != PromptStatus.OK)
                result = ed.GetSelection();
            if (result.Status == PromptStatus.OK)
                objectIds.AddRange(result.Value.GetObjectIds());
        }

        protected override IEnumerable<ObjectId> GetEntityIds(Transaction tr, Database db)
        {
            return objectIds;
        }
    }
}
