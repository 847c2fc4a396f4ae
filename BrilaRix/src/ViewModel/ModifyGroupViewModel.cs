/*
 * Holds one editable GroupSize value as a bare POCO view model with no logic.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class ModifyGroupViewModel
    {
        public int GroupSize { get; set; }
        public ModifyGroupViewModel()
        {
        }
    }
}
