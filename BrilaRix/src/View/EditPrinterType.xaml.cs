/*
 * Code-behind for a user control that loads its XAML markup in the constructor and defines a
 * Loaded handler with an empty body.
 */
using System.Windows;
using System.Windows.Controls;
using BrilaRix.CommonUtils;
namespace BrilaRix.View
{
    /// <summary>
    /// PrinterTypeView.xaml 的交互逻辑
    /// </summary>
	public partial class EditPrinterType : UserControl
	{
		public EditPrinterType()
		{
			this.InitializeComponent();
		}

        private void PrinterTypeGeneralPanel_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
