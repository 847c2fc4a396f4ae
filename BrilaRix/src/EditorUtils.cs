using BrilaRix.ViewModel;

namespace BrilaRix
{
    /// <summary>
    /// The object the editor page reaches as netUtils (next to EditorState as netapp); it holds
    /// the label editor it serves.
    /// </summary>
    public class EditorUtils
    {
        public LabelEditorViewModel labelEditorViewModel;
    }
}
