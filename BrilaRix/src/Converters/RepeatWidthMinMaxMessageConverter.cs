/*
 * Replaces the minimum and maximum messages of MinMaxMessageConverter with localized repeat-width
 * resource strings; the SpinEdit argument is not used, so the text never changes.
 */
using System.Windows;
using BrilaRix.Converters.Validation;

using DevExpress.Xpf.Editors;

namespace BrilaRix.Converters
{
    internal class RepeatWidthMinMaxMessageConverter : MinMaxMessageConverter
    {
        public override string MinValueMessage(SpinEdit se)
        {
            return Resources.Localization.Messages.Resources.RepeatWidthtGreaterPageWidth;
        }

        public override string MaxValueMessage(SpinEdit se)
        {
            return Resources.Localization.Messages.Resources.RepeatWidthLessPageWidth;  
        }
    }
}
