/*
 * Base class for tokens that hold a text Value and Parent and Children links; ToString returns
 * Value. Neither constructor sets Children, so it stays null until assigned.
 */
namespace BrilaRix.Model.Tia
{
	using System.Collections.Generic;

	public abstract class Token : IToken
	{
		#region Construct

		protected Token()
		{
		}

		protected Token(string value)
		{
			this.Value = value;
		}

		#endregion

		#region Properties

		public string Value { get; set; }

		#endregion

		#region Overridden members

		public override string ToString()
		{
			return this.Value;
		}

		#endregion


		#region IToken Members

		public IToken Parent { get; set; }

		public List<IToken> Children { get; set; }

		#endregion
	}
}
