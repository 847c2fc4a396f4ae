using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using BrilaRix.Model.Tia;
using BrilaRix.Runtime;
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
            // Followed before the bindings are, so an identifier's patterns are listed before its
            // pattern is selected.
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(TIAViewModel.CurrentTia606B))
                    Edit(viewModel.CurrentTia606B);
            };
            Edit(viewModel.CurrentTia606B);
            DataContext = viewModel;
        }

        private void Edit(Tia606B tia)
        {
            tia.PropertyChanged += (sender, e) => Show(tia, e.PropertyName);
            Show(tia, null);
        }

        /// <summary>
        /// The patterns of the identifier in the chosen standard, and one input per variable of the
        /// chosen pattern (nx and ny give the range), written into the identifier's values.
        /// </summary>
        private void Show(Tia606B tia, string property)
        {
            Tia606BManager manager = Tia606BManager.Instance;
            if (property != nameof(Tia606B.Pattern))
            {
                PatternComboBox.ItemsSource = manager.ClassToIdents.Where(c => c.Identifier == tia.Identifier?.Id)
                    .SelectMany(c => c.Patterns).Where(p => p.Type == tia.Standard).ToList();
            }

            ValuesPanel.Children.Clear();
            foreach (string variable in manager.GetTokens(tia.Pattern ?? string.Empty).Where(manager.Variables.ContainsKey).Distinct().ToList())
            {
                var input = new TextBox { Text = tia.Values.TryGetValue(variable, out string value) ? value : null };
                input.TextChanged += (sender, e) => tia.Values[variable] = input.Text;
                ValuesPanel.Children.Add(new Label { Content = manager.Variables[variable] });
                ValuesPanel.Children.Add(input);
            }
        }
    }
}
