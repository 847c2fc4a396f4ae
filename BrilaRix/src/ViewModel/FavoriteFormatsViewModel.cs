using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Runtime;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The favourite-formats dialog; it shows and edits the stored favourites list itself.
    /// </summary>
    [POCOViewModel]
    public class FavoriteFormatsViewModel
    {
        public virtual FavoriteFormatList FavoriteFormats { get; set; }

        public FavoriteFormatsViewModel()
        {
            FavoriteFormats = FavoriteFormatList.Instance;
        }
    }
}
