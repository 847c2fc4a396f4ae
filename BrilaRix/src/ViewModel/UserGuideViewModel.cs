/*
 * Supplies the user guide view with a view model that adds nothing to BaseViewModel.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class UserGuideViewModel : BaseViewModel
    {
        public UserGuideViewModel()
        {
        }
    }
}
