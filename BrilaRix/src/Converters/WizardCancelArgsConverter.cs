/*
 * Passes a CancelRoutedEventArgs through unchanged as the converted event argument, so its
 * receiver works on the original event object.
 */
using System;

using Xceed.Wpf.Toolkit.Core;
using DevExpress.Mvvm.UI;

namespace BrilaRix.Converters
{
    public class WizardCancelArgsConverter : EventArgsConverterBase<CancelRoutedEventArgs>
    {
        protected override object Convert(object sender, CancelRoutedEventArgs args)
        {
            return args;
        }
    }    
}
