using System.Windows;
using System.Windows.Controls;
using BrilaRix.ViewModel;

namespace BrilaRix.View
{
    /// <summary>
    /// The label editor: the ribbon, the project's documents and the browser with the editor page.
    /// Its view model, LabelEditorViewModel, is made by the navigation; when the view is loaded it
    /// gets the browser and loads the editor page into it (InitBrowser).
    /// </summary>
    public partial class LabelEditorView : UserControl
    {
        public LabelEditorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LabelEditorViewModel;
            if (viewModel == null || viewModel.WebBrowser != null)
            {
                return;
            }
            viewModel.WebBrowser = Browser;
            viewModel.InitBrowser();
        }
    }
}
