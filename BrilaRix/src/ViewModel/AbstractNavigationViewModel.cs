using System;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Adds the selected tab index for tabbed view models.
    /// </summary>
    public abstract class AbstractNavigationViewModel : AbstractViewModel
    {
        #region Properties

        /// <summary>
        /// Index of selected tab
        /// </summary>
        public virtual int SelectedTab { get; set; }

        #endregion
    }
}
