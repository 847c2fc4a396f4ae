/*
 * A named token whose text form is "name = value". The constructor leaves Value null, so the token
 * prints as "name = " until Value is set.
 */
namespace BrilaRix.Model.Tia
{
    public class VariableToken : Token
    {
		#region Construct

		public VariableToken(string name)
        {
            this.Name = name;
        }

		#endregion

		#region Properties

		public string Name { get; set; }

		#endregion

		#region Overridden Members

		public override string ToString()
        {
            return this.Name + " = " + this.Value;
        }

		#endregion
    }
}
