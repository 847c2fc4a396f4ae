/*
 * Shows a print preview: whenever the DataContext changes, the document viewer gets a fixed
 * document built by the PrintDialogViewModel's DocumentBuilder.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View
{
    using ViewModel;

    public partial class PrintDialogView : UserControl
    {
        public PrintDialogView()
        {
            DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
            this.InitializeComponent();
        }

        protected void OnDataContextChanged(object sender,
         DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the DataContext to be a PrintDialogViewModel.
            PrintDialogViewModel model = (PrintDialogViewModel)this.DataContext;
            this.Docview.Document = model.DocumentBuilder.GetFixedDocument();
        }
    }
}
