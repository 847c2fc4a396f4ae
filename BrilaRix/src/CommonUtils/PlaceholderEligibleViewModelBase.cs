namespace BrilaRix.CommonUtils
{
    /// <summary>
    /// Represents an object that can be marked as a placeholder and thus be freely
    /// edited in terms of its title. The title will probably also have to be validated.
    /// </summary>
    public interface PlaceholderEligibleViewModelBase
    {
        /// <summary>
        /// Purpose is not documented; implementers decide what marking as template means.
        /// </summary>
        bool IsTemplate { get; set; }
        /// <summary>
        /// Gets or sets the title's validation error.
        /// </summary>
        string TitleValidationError { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Makes the title visible in a textbox.
        /// </summary>
        bool IsPlaceholder { get; set; }

        /// <summary>
        /// Indicates whether it should be written e.g. "- New Image -" instead of an actual title.
        /// </summary>
        string PlaceholderDescriptor { get; set; }

        /// <summary>
        /// Validates the title.
        /// </summary>
        void ValidateTitle();

        /// <summary>
        /// Read-only for callers; expected to reflect whether the current title may be confirmed,
        /// typically after ValidateTitle has set TitleValidationError.
        /// </summary>
        bool CanConfirm { get; }

    }
}
