#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace BrilaRix.Model
{
    using System.Collections.Generic;
    using BrilaRix.Model.Wizard;
    using System;

    /// <summary>
    /// configuration update data wrapper
    /// </summary>
    [Serializable]
    public class UpdateDataWrapper
    {
        #region [ Properties ]

        /// <summary>
        /// documents formats
        /// </summary>
        public virtual List<Format> Formats { get; set; }

        /// <summary>
        /// printer types
        /// </summary>
        public virtual List<PrinterType> PrinterTypes { get; set; }

        /// <summary>
        /// available media forms
        /// </summary>
        public virtual List<MediaType> MediaTypes { get; set; }

        /// <summary>
        /// wizards list
        /// </summary>
        public virtual List<Wizard.Wizard> Wizards { get; set; }

        #endregion
    }
}
