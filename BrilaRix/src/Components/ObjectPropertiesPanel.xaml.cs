/*
 * Code-behind for an object properties panel whose AutosizeVisibilityMode setter pushes each new
 * value onto AutosizeCheckEdit, so the checkbox starts collapsed after construction.
 */
namespace BrilaRix.Components
{
    using DevExpress.Xpf.Editors;
    using BrilaRix.Model.LabelNs;
    using BrilaRix.Runtime;
    using BrilaRix.ViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Grid;

    public partial class ObjectPropertiesPanel : UserControl
    {
        private Visibility _autosizeVisibilityMode;

        public Visibility AutosizeVisibilityMode
        {
            get
            {
                return _autosizeVisibilityMode;

            }
            set
            {
                _autosizeVisibilityMode = value;
                UpdateChbAutosize();
            }
        }
        public ObjectPropertiesPanel()
        {
            InitializeComponent();

            // Runs after InitializeComponent so AutosizeCheckEdit already exists and is collapsed
            // at once.
            AutosizeVisibilityMode= Visibility.Collapsed;
        }

        private void UpdateChbAutosize()
        {
            // If the checkbox is not yet created, the value is only stored and reaches it on a
            // later set.
            if (AutosizeCheckEdit == null)
                return;

            AutosizeCheckEdit.Visibility = AutosizeVisibilityMode;
        }
    }
}
