using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The insert-labels dialog: how many labels, and whether after or before the selected one.
    /// </summary>
    [POCOViewModel]
    public class InsertLabelsViewModel
    {
        public virtual int Count { get; set; }

        public virtual bool After { get; set; }

        public InsertLabelsViewModel()
        {
            Count = 1;
            After = true;
        }
    }
}
