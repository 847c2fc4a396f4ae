/*
 * A token whose Value holds literal text, passed straight to the base constructor.
 */
namespace BrilaRix.Model.Tia
{
    public class LiteralToken : Token
    {
        public LiteralToken(string value) : base(value)
        {

        }
    }
}
