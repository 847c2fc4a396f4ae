/*
 * Code-behind for the pipemarker wizard view; in admin mode, each DataContext change adds "+" and
 * "-" buttons to the category combo box, bound to commands on the data context.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using BrilaRix.Runtime;
namespace BrilaRix.View
{
	/// <summary>
	/// WizardPipemarkerView.xaml 的交互逻辑
	/// </summary>
	public partial class WizardPipemarkerView : UserControl
	{
		public WizardPipemarkerView()
		{
			this.InitializeComponent();
		}

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (AppManager.Instance.AdminMode)
            {
                ButtonInfo buttonInfo = new ButtonInfo() { Content = "+" };
                // Source is set to the current DataContext, so the button's command is looked up
                // on that object by name.
                buttonInfo.SetBinding(ButtonInfo.CommandProperty, new System.Windows.Data.Binding("AddCategoryDialogCommand") { Source = this.DataContext });
                CmbCategories.Buttons.Add(buttonInfo);

                buttonInfo = new ButtonInfo() { Content = "-" };
                buttonInfo.SetBinding(ButtonInfo.CommandProperty, new System.Windows.Data.Binding("RemoveCategoryCommand") { Source = this.DataContext });                
                CmbCategories.Buttons.Add(buttonInfo);
            }
        }
    }
}
