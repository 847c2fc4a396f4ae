/*
 * Code-behind for editing one series part. It keeps the input masks of the start and stop editors,
 * and the uppercase check box, in step with the part's type. Changing the type resets the masks
 * and enables the check box only for CHAR. Except on the first assignment, it also replaces start
 * and end with a default range for the new type. Toggling uppercase rewrites the masks and
 * converts both current values to the chosen case. Every handler casts DataContext to
 * SeriesPartViewModel, so it must be set before any of them fire.
 */
using DevExpress.Xpf.Editors;
using BrilaRix.Model.DocumentNs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View;

/// <summary>
///     Interaction logic for SeriesPartView.xaml
/// </summary>
public partial class SeriesPartView : UserControl
{
    public SeriesPartView()
    {
        InitializeComponent();
    }

    private void cmbType_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
        setMasks();
        chbUppercase.IsEnabled = ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Type == SeriesType.CHAR;
        // A null old value marks the first assignment. In that case the stored start and end are
        // kept, and only the check box is set, from the case of the first character of start.
        // Later type changes overwrite both values with defaults.
        if (e.OldValue == null)
        {
            if ((SeriesType)e.NewValue == SeriesType.CHAR)
            {
                chbUppercase.IsChecked = ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Type == SeriesType.CHAR &&
                                         char.IsUpper(((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Start[0]);
            }
        }
        else
        {
            switch (((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Type)
            {
                // The CHAR defaults are lowercase whatever the uppercase box shows.
                case SeriesType.CHAR:
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Start = "a";
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.End = "z";
                    break;
                case SeriesType.DECIMAL:
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Start = "1";
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.End = "9";
                    break;
                case SeriesType.OCTAL:
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Start = "0";
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.End = "7";
                    break;
                case SeriesType.HEX:
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Start = "0";
                    ((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.End = "F";
                    break;
            }
        }
    }

    private void chbUppercase_Checked(object sender, RoutedEventArgs e)
    {
        setMasks();
        // Both editors must hold values; if either is empty, neither one is converted.
        if (txtStart.EditValue != null && txtStop.EditValue != null)
        {
            txtStart.EditValue = txtStart.EditValue.ToString().ToUpper();
            txtStop.EditValue = txtStop.EditValue.ToString().ToUpper();
        }
    }

    private void chbUppercase_Unchecked(object sender, RoutedEventArgs e)
    {
        setMasks();
        if (txtStart.EditValue != null && txtStop.EditValue != null)
        {
            txtStart.EditValue = txtStart.EditValue.ToString().ToLower();
            txtStop.EditValue = txtStop.EditValue.ToString().ToLower();
        }
    }

    /// <summary>
    /// The masks are regular expressions. CHAR allows one or two letters in the chosen case, and an
    /// unchecked or indeterminate box gives lowercase. The numeric types allow one to ten digits of
    /// their base, with hex letters in uppercase only.
    /// </summary>
    private void setMasks()
    {
        switch (((ViewModel.SeriesPartViewModel)DataContext).SeriesPart.Type)
        {
            case SeriesType.CHAR:
                if (chbUppercase.IsChecked.HasValue)
                {
                    if (chbUppercase.IsChecked.Value)
                    {
                        txtStart.Mask = "[A-Z]{1,2}";
                        txtStop.Mask = "[A-Z]{1,2}";
                        // This break leaves the switch early, so the lowercase masks below are
                        // skipped.
                        break;
                    }

                    txtStart.Mask = "[a-z]{1,2}";
                    txtStop.Mask = "[a-z]{1,2}";
                }
                else
                {
                    txtStart.Mask = "[a-z]{1,2}";
                    txtStop.Mask = "[a-z]{1,2}";
                }

                break;
            case SeriesType.DECIMAL:
                txtStart.Mask = "\\d{1,10}";
                txtStop.Mask = "\\d{1,10}";
                break;
            case SeriesType.OCTAL:
                txtStart.Mask = "[0-7]{1,10}";
                txtStop.Mask = "[0-7]{1,10}";
                break;
            case SeriesType.HEX:
                txtStart.Mask = "[0-9A-F]{1,10}";
                txtStop.Mask = "[0-9A-F]{1,10}";
                break;
        }
    }
}
