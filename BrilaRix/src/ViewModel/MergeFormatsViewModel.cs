using System.Collections.ObjectModel;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The resolve-conflicts dialog: one row per imported format whose name a stored format has;
    /// KeepOld on a row keeps the stored one.
    /// </summary>
    [POCOViewModel]
    public class MergeFormatsViewModel
    {
        public virtual Collection<MergeFormat> Formats { get; set; }

        public MergeFormatsViewModel(Collection<MergeFormat> formats)
        {
            Formats = formats;
        }
    }
}
