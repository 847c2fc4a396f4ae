using System.Windows.Controls;
using BrilaRix.ViewModel;

namespace BrilaRix.View
{
    /// <summary>
    /// The wizard's TIA-606-B data page: the identifiers entered so far and the one being edited.
    /// </summary>
    public partial class TIAView : UserControl
    {
        public TIAView(TIAViewModel viewModel, Model.Wizard.Wizard wizard)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
