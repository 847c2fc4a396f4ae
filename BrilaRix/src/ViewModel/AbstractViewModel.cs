/*
 * Base for dialog view models that report errors through IDataErrorInfo, with per-property
 * messages produced by the DevExpress IDataErrorInfoHelper. HasErrors combines this object's own
 * errors with those of any public property value that itself implements IDataErrorInfo, and it
 * finds those values by reflection.
 */
using System.Reflection;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Windows.Controls;

namespace BrilaRix.ViewModel {

    /// <summary>
    /// Abstract ViewModel.
    /// </summary>
    public abstract class AbstractViewModel : IDataErrorInfo {

        #region Services

        protected INavigationService NavigationService { get { return this.GetService<INavigationService>(); } }
        protected virtual IMessageBoxService MessageBoxService { get { return null; } }

        #endregion

        #region Properties

        protected HashSet<string> IgnoredProperties { get; set; }
        public virtual DelegateCommand<CancelEventArgs> WinXPWorkAround { get; set; }

        #endregion Properties

        #region Constructors

        protected AbstractViewModel() {
            // "Item" is the name reflection gives the string indexer below. Reading it with
            // GetValue and no index would throw, so it is excluded from the scan.
            IgnoredProperties = new HashSet<string>() { "Item" };
        }

        #endregion Constructors

        #region Other

        internal bool HasErrors {
            get {
                var nestedHasError = false;
                var properties = this.GetType().GetProperties().Where(field => !IgnoredProperties.Contains(field.Name));

                foreach (PropertyInfo field in properties) {
                    var value = field.GetValue(this);
                    // The scan stops at the first nested object with errors; null values and
                    // values that don't implement IDataErrorInfo are passed over.
                    if (value != null && value is IDataErrorInfo && ((IDataErrorInfo)value).HasErrors()) {
                        nestedHasError = true;
                        break;
                    }
                }

                return ((IDataErrorInfo)this).HasErrors() || nestedHasError;
            }
        }

        public string this[string columnName] {
            get {
                return IDataErrorInfoHelper.GetErrorText(this, columnName);
            }
        }

        public string Error {
            get {
                // The object-level error text is always empty; messages come only per property,
                // through the indexer.
                return string.Empty;
            }
        }

        #endregion Other
    }
}
