// Stand-in for Autodesk.AutoCAD.EditorInput (AutoCAD .NET API): the editor's selection calls.
// With no user at the command line, the implied (pickfirst) selection that the host set is both
// what SelectImplied finds and the answer to GetSelection; without one, GetSelection is cancelled.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        None,
        OK,
        Cancel,
        Error
    }

    public class SelectionSet
    {
        private readonly ObjectId[] _ids;

        internal SelectionSet(ObjectId[] ids)
        {
            _ids = ids;
        }

        public int Count => _ids.Length;
        public ObjectId[] GetObjectIds() => (ObjectId[])_ids.Clone();
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class Editor
    {
        private ObjectId[] _implied = new ObjectId[0];

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            _implied = selectedObjects ?? new ObjectId[0];
        }

        public PromptSelectionResult SelectImplied()
        {
            return _implied.Length > 0
                ? new PromptSelectionResult(PromptStatus.OK, new SelectionSet(_implied))
                : new PromptSelectionResult(PromptStatus.Error, null);
        }

        public PromptSelectionResult GetSelection()
        {
            return _implied.Length > 0
                ? new PromptSelectionResult(PromptStatus.OK, new SelectionSet(_implied))
                : new PromptSelectionResult(PromptStatus.Cancel, null);
        }
    }
}
