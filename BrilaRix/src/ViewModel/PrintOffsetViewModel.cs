using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The print-offset dialog. It edits a copy of the offset, which the caller copies back on OK.
    /// </summary>
    [POCOViewModel]
    public class PrintOffsetViewModel
    {
        public virtual PrintOffset PrintOffset { get; set; }

        public PrintOffsetViewModel(PrintOffset printOffset)
        {
            PrintOffset = new PrintOffset
            {
                Unit = printOffset.Unit,
                Offset = printOffset.Offset?.Clone() ?? new Margins()
            };
        }
    }
}
