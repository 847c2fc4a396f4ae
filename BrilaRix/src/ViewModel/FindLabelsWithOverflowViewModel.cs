using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrilaRix.CommonUtils;
using CefSharp;
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The find-labels-with-overflow window, working on the label editor that opened it: it asks
    /// the editor page for the labels of the shown document whose text overflows, lists them, and
    /// selects the text of the one chosen.
    /// </summary>
    [POCOViewModel]
    public class FindLabelsWithOverflowViewModel
    {
        public LabelEditorViewModel LabelEditor { get; private set; }

        public virtual ObservableCollection<FindResultWrapper> Results { get; set; }

        public virtual FindResultWrapper SelectedResult { get; set; }

        public FindLabelsWithOverflowViewModel(LabelEditorViewModel labelEditor)
        {
            LabelEditor = labelEditor;
            Results = new ObservableCollection<FindResultWrapper>();
        }

        public void Search()
        {
            Results = new ObservableCollection<FindResultWrapper>(
                new JsCommunicatorWrapper(LabelEditor.WebBrowser).SearchLabelsWithOverflow() ?? new List<FindResultWrapper>());
        }

        protected void OnSelectedResultChanged()
        {
            if (SelectedResult != null)
            {
                LabelEditor.WebBrowser.EvaluateScriptAsync($"PND.esm.utils.Communicator.selectText({SelectedResult.Origin});");
            }
        }
    }
}
