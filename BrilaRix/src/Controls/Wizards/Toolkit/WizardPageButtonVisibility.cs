namespace BrilaRix.Controls.Wizards.Toolkit
{
    /// <summary>
    /// Used to set the visibility of a button on a WizardPage.
    /// When using a particular visibility type for the first time on a WizardPage,
    /// the original state of the button is remembered so that when the visibility
    /// is changed back to 'Inherit' on any WizardPage, the original state
    /// will be returned to the button.
    /// </summary>
    public enum WizardPageButtonVisibility
    {
        /// <summary>
        /// The button visibility should be defined by the WizardPage
        /// being viewed.
        /// </summary>
        Inherit,
        /// <summary>
        /// The button should never use any space in the layout,
        /// even when it is not visible.
        /// </summary>
        Collapsed,
        /// <summary>
        /// The button should be hidden, but use its layout space,
        /// just like the XAML FrameworkElement.Visibility of Hidden
        /// dictates.
        /// </summary>
        Hidden,
        /// <summary>
        /// The button should be visible.
        /// </summary>
        Visible
    }
}
