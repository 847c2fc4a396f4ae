/*
 * Lists formats for a wizard step. On construction it opens its own database session and loads
 * every Format whose Template flag equals showTemplates into Formats. SelectedFormats starts empty
 * for the view to fill. The session stays open for the object's lifetime and is disposed only by
 * the finalizer.
 */
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Editors;
using BrilaRix.Model;
using BrilaRix.Model.Wizard;
using NHibernate.Linq;
using BrilaRix.CommonUtils;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class AddFormatWizardViewModel : AbstractViewModel
    {
        public ObservableCollection<Format> Formats { get; set; }
        public ObservableCollection<Format> SelectedFormats { get; set; }

        /// <summary>
        /// Opened in a field initializer, so it exists before the constructor body queries it.
        /// </summary>
        private ISession Session = DbSessionProvider.Instance.OpenSession();

        public virtual ComboBoxEdit ComboBoxEdit { get; set; }

        public AddFormatWizardViewModel(ComboBoxEdit comboBoxEdit, bool showTemplates)
        {
            this.ComboBoxEdit = comboBoxEdit;
            this.SelectedFormats = new ObservableCollection<Format>();
            // The query runs once here, so later database changes are not reflected in Formats.
            this.Formats = new ObservableCollection<Format>(from x in Session.Query<Format>()
                                                                    where x.Template == showTemplates
                                                                    select x);
        }

        /// <summary>
        /// The finalizer runs on the GC thread at some unknown time.
        /// </summary>
        ~AddFormatWizardViewModel()
        {
            if (Session != null)
            {
                Session.Dispose();
            }
        }
    }
}
