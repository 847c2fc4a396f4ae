/*
 * Code-behind for a user control that only loads its markup-defined content.
 */
namespace BrilaRix.View
{
    using System.Windows.Controls;
    using System.Windows;

    using ViewModel;
    using Model.Wizard;

    public partial class WizardView : UserControl
    {
        public WizardView()
        {
            InitializeComponent();

        }
    }
}
