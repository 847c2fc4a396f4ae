/*
 * Code-behind for a barcode editing panel that clears the typed code when a newly chosen
 * symbology's mask no longer matches it.
 */
namespace BrilaRix.Components
{
    using DevExpress.Xpf.Editors;
    using BrilaRix.Model.LabelNs;
    using BrilaRix.Runtime;
    using BrilaRix.ViewModel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text.RegularExpressions;

    public partial class BarcodePanel : UserControl
    {
        private void ComboBoxEdit_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // The first regex match must equal the entire text, so a partial match, such as a
            // valid prefix, still clears the code. Empty text or a new value that is not a
            // BarcodeSymbology skips the check.
            if (!String.IsNullOrEmpty(CodeTxt.Text) && 
                    e.NewValue is BarcodeSymbology &&                     
                    !Regex.Match(CodeTxt.Text, BarcodeValidator.GetCodeMask((BarcodeSymbology)e.NewValue)).Value.Equals(CodeTxt.Text))
            {
                CodeTxt.Text = "";
            }
        }

        public BarcodePanel()
        {
            InitializeComponent();
        }
    }
}
