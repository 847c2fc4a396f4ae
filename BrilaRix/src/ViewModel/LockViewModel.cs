/*
 * Exposes one lock item to a view; the constructor stores the given instance as is.
 */
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model.LabelEditor;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class LockViewModel
    {
        public virtual LockItem LockItem { get; set; }

        public LockViewModel(LockItem lockItem)
        {
            this.LockItem = lockItem;
        }
    }
}
