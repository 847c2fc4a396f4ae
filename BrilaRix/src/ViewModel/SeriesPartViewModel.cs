using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model.DocumentNs;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The series-part dialog: edits the given part, or a new decimal part 1 to 9 at the given
    /// priority.
    /// </summary>
    [POCOViewModel]
    public class SeriesPartViewModel : AbstractViewModel
    {
        public virtual SeriesPart SeriesPart { get; set; }

        public SeriesPartViewModel(int priority) : this(new SeriesPart
        {
            Type = SeriesType.DECIMAL,
            Start = "1",
            End = "9",
            Step = 1,
            Priority = priority,
            Asc = true
        })
        {
        }

        public SeriesPartViewModel(SeriesPart seriesPart)
        {
            SeriesPart = seriesPart;
        }
    }
}
