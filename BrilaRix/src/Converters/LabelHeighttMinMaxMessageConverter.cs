/*
 * Chooses the message for a label-height SpinEdit: its own validation error while its value is
 * below a set maximum, otherwise a fixed localized message. ProvideValue returns the instance
 * itself, so XAML can use the converter inline as a markup extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using System.Windows.Markup;

namespace BrilaRix.Converters
{
    internal class LabelHeighttMinMaxMessageConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var spinedit = value as SpinEdit;
            // With no MaxValue, GetValueOrDefault gives 0 but HasValue is false, so the localized
            // message is returned.
            if (spinedit.Value < spinedit.MaxValue.GetValueOrDefault() && spinedit.MaxValue.HasValue)
            {
                return spinedit.ValidationError.ErrorContent.ToString();
            }
            else
            {
                return BrilaRix.Resources.Localization.Messages.Resources.LabelHeightLessPageHeight;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
