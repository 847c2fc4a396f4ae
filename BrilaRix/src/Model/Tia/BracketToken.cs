/*
 * A token that marks an opening or closing bracket. Its text form is the enum name, "Opened" or
 * "Closed", rather than a bracket character.
 */
namespace BrilaRix.Model.Tia
{
    public class BracketToken : Token
    {
		#region Construct

        /// <summary>
        /// The base Token's Value is left null; only Bracket identifies this token.
        /// </summary>
        public BracketToken(BracketType type)
        {
            this.Bracket = type;
        }

		#endregion

		#region Properties

        public BracketType Bracket { get; set; }

		#endregion

		#region Overridden members

        public override string ToString()
        {
            return this.Bracket.ToString();
        }

		#endregion

        #region Enums

        public enum BracketType
        { Opened, Closed }

		#endregion
    }
}
