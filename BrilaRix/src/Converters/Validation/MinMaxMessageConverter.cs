using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;

namespace BrilaRix.Converters.Validation
{
    /// <summary>
    /// Gives the message for a spin editor whose value left its range: below the minimum or above
    /// the maximum; otherwise the editor's own validation error.
    /// </summary>
    internal abstract class MinMaxMessageConverter : MarkupExtension, IValueConverter
    {
        public abstract string MinValueMessage(SpinEdit se);

        public abstract string MaxValueMessage(SpinEdit se);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var spinEdit = value as SpinEdit;
            if (spinEdit == null)
                return null;
            if (spinEdit.MinValue.HasValue && spinEdit.Value < spinEdit.MinValue.Value)
                return MinValueMessage(spinEdit);
            if (spinEdit.MaxValue.HasValue && spinEdit.Value > spinEdit.MaxValue.Value)
                return MaxValueMessage(spinEdit);
            return spinEdit.ValidationError?.ErrorContent?.ToString();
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
