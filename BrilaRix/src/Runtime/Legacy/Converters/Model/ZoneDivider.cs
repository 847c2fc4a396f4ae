/*
 * Plain data holder for a zone id, a vertical flag and a decimal portion.
 */
namespace BrilaRix.Runtime.Legacy.Converters.Model
{
    public class ZoneDivider
    {
        public int ZoneId { get; set; }
        public bool Vertical { get; set; }
        public decimal Portion { get; set; }
    }
}
