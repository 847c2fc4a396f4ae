/*
 * Backs a wizard step that adds a Choice to a Criterion: it keeps the criterion and combo box and
 * creates a new Choice whose Id is one above the highest existing one.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Editors;
using BrilaRix.CommonUtils;
using BrilaRix.Model.Wizard;
using NHibernate;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class AddWizardPropertyViewModel : AbstractViewModel
    {

        public virtual Choice Choice { get; set; }
        public virtual Criterion Criterion { get; set; }
        public virtual ComboBoxEdit ComboBoxEdit { get; set; }

        public AddWizardPropertyViewModel(Criterion criterion, ComboBoxEdit comboBoxEdit)
        {
            this.Criterion = criterion;
            this.ComboBoxEdit = comboBoxEdit;
            
            // Starting at -1 gives Id 0 when Choices is empty; with Ids 2, 5 and 3 the new Id is
            // 6.
            int maxId = -1;
            foreach(var val in this.Criterion.Choices)
            {
                if(val.Id > maxId)
                {
                    maxId = val.Id;
                }
            }

            Choice = new Choice { Id = maxId + 1 };
        }
    }
}
