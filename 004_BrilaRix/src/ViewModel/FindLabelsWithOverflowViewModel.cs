using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The find-labels-with-overflow window, working on the label editor that opened it.
    /// </summary>
    [POCOViewModel]
    public class FindLabelsWithOverflowViewModel
    {
        public LabelEditorViewModel LabelEditor { get; private set; }

        public FindLabelsWithOverflowViewModel(LabelEditorViewModel labelEditor)
        {
            LabelEditor = labelEditor;
        }
    }
}
