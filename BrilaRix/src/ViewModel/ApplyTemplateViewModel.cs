/*
 * Lists the template formats derived from a given format. Outside design mode the constructor
 * opens a database session and loads each Format marked as a template whose OriginalFormatName
 * equals formatName. The session is disposed in the finalizer.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Win32;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using NHibernate;
using NHibernate.Linq;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class ApplyTemplateViewModel
    {
        public virtual Format Format { get; set; }
        public virtual ObservableCollection<Format> Formats { get; set; }

        private ISession Session;

        public ApplyTemplateViewModel(string formatName)
        {
            // In the designer no session is opened and Formats stays null.
            if (!this.IsInDesignMode())
            {
                this.Session = DbSessionProvider.Instance.OpenSession();

                this.Formats = new ObservableCollection<Format>(
                    from format in this.Session.Query<Format>()
                    where format.Template && formatName.Equals(format.OriginalFormatName)
                    select format);
            }
        }

        ~ApplyTemplateViewModel()
        {
            // Session is null when the object was built in design mode.
            if (Session != null)
            {
                Session.Dispose();
            }
        }
    }
}
