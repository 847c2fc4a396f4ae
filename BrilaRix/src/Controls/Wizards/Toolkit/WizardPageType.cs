using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace BrilaRix.Controls.Wizards.Toolkit
{
    /// <summary>
    /// Describes the application of WizardPage.
    /// </summary>
    public enum WizardPageType
    {
        /// <summary>
        /// Represents a blank page of the wizard.
        /// </summary>
        /// <remarks>Blank pages cannot be traversed to. They are just filler.</remarks>
        Blank = 0,

        /// <summary>
        /// Represents externals pages.
        /// </summary>
        /// <remarks>An external page is one that is exterior to the wizard and 
        /// follows the Welcome, or Completion pages.
        /// </remarks>
        Exterior = 1,

        /// <summary>
        /// Represents interior pages.
        /// </summary>
        /// <remarks>Interior pages comprise of the primary functionality
        /// of a wizard</remarks>
        Interior = 2
    }
}
