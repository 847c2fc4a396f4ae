using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Model
{
    using BrilaRix.Resources.Localization.Controls;

    /// <summary>
    /// What <see cref="BarcodeItem"/> format selector should show.
    /// </summary>
    public enum ShowFormatOptions
    {
        /// <summary>
        /// Show all formats
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = nameof(Resources.ShowFormatOptionsAll))]
        All = 0,

        /// <summary>
        /// Show only plain formats
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = nameof(Resources.ShowFormatOptionsFormats))]
        Formats = 1,

        /// <summary>
        /// Show only templates
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = nameof(Resources.ShowFormatOptionsTemplates))]
        Templates = 2
    }
}
