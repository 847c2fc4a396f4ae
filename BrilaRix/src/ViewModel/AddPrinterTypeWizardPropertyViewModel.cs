/*
 * Extends the choice-adding wizard step for printer-type criteria. The base constructor stores the
 * criterion and prepares a new Choice. This class then opens its own database session and lists
 * every PrinterType whose Name does not already appear as the Text of one of the criterion's
 * Choices. The session is disposed by the finalizer.
 */
using System;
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
    public class AddPrinterTypeWizardPropertyViewModel : AddWizardPropertyViewModel
    {
        public ObservableCollection<PrinterType> PrinterTypes { get; set; }
        public PrinterType SelectedPrinterType { get; set; }

        private ISession Session = DbSessionProvider.Instance.OpenSession();


        public AddPrinterTypeWizardPropertyViewModel(Criterion criterion, ComboBoxEdit comboBoxEdit) : base(criterion, comboBoxEdit)
        {
            this.PrinterTypes = new ObservableCollection<PrinterType>();

            foreach (var printerType in from x in Session.Query<PrinterType>()
                                                 select x
                                                 )
                {
                // Matching uses exact, case-sensitive string equality between a Choice's Text and
                // the type's Name.
                if (!criterion.Choices.Any(x => x.Text.Equals(printerType.Name)))
                    this.PrinterTypes.Add(printerType);
                }            
            
        }

        ~AddPrinterTypeWizardPropertyViewModel()
        {
            if (Session != null)
            {
                Session.Dispose();
            }
        }


    }
}
