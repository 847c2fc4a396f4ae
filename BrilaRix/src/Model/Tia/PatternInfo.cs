/*
 * Describes a pattern string together with its type and an optional display form. The
 * parameterless constructor leaves all three null, and the two-argument constructor leaves
 * DisplayForm null.
 */
namespace BrilaRix.Model.Tia
{
    public class PatternInfo
    {
		public string Type { get; set; }

        public string Pattern { get; set; }

        public string DisplayForm { get; set; }

		#region Construct

		public PatternInfo()
        {

        }

		public PatternInfo(string type, string pattern)
        {
            this.Type = type;
            this.Pattern = pattern;
        }

        public PatternInfo(string type, string pattern, string displayForm)
        {
            this.Type = type;
            this.Pattern = pattern;
            this.DisplayForm = displayForm;
        }

		#endregion
	};
}
