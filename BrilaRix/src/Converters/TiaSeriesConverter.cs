/*
 * Renders a Tia606B identifier as text. The manager tokenizes its Pattern and evaluates the tokens
 * against its Values into an expression tree. GetString then walks that tree depth-first,
 * appending to one StringBuilder. The parameter, kept in a field for the walk, chooses which of
 * the variables nx and ny appears, so the same identifier can show its start or its end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using BrilaRix.Model.Tia;
using BrilaRix.Runtime;

namespace BrilaRix.Converters
{
    public class TiaSeriesConverter : IValueConverter
    {
        /// <summary>
        /// Set by every Convert before the walk and read by GetString; a direct GetString call sees
        /// whatever the last Convert left.
        /// </summary>
        private string parameterType;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            parameterType = (string)parameter;
            var tia606b = (Tia606B)value;
            var tokens = Tia606BManager.Instance.GetTokens(tia606b.Pattern);
            var expression = Tia606BManager.Instance.EvaluateExpression(tokens, tia606b.Values);

            var result = new StringBuilder();
            GetString(expression, expression, result);

            return result.ToString();
        }

        public void GetString(IToken token, Expression rootExpression, StringBuilder result)
        {
            if (token is Expression)
            {
                foreach (var childToken in ((Expression)token).Children)
                {
                    GetString(childToken, rootExpression, result);
                }
            }
            else if (token is VariableToken)
            {
                var varToken = ((VariableToken)token);
                var varTokenName = varToken.Name;
                // Ordinary variables print only when their value is non-blank. nx and ny go to the
                // branch below, where "start" prints nx, "end" prints ny, and any other parameter
                // prints neither.
                if (!varTokenName.Equals("nx") && !varTokenName.Equals("ny"))
                {
                    if (!string.IsNullOrWhiteSpace(varToken.Value))
                    {
                        result.Append(varToken.Value);
                    }
                }
                else
                {
                    if (parameterType.Equals("start"))
                    {
                        if (varTokenName.Equals("nx"))
                        {
                            result.Append(varToken.Value);
                        }
                    }
                    else if (parameterType.Equals("end"))
                    {
                        if (varTokenName.Equals("ny"))
                        {
                            result.Append(varToken.Value);
                        }
                    }
                }
            }
            else if (token is LiteralToken)
            {
                var literalToken = ((LiteralToken)token);
                var siblingVariables = literalToken.Parent.Children.Where(x => x is VariableToken);

                // A literal prints only when every variable among its siblings has a value, so it
                // vanishes beside an empty variable. Literals whose parent expression has type
                // ROOT always print.
                if (AllVariablesHaveValues(siblingVariables) || "ROOT".Equals(((Expression)token.Parent).Type))
                {
                    result.Append(literalToken.Value);
                }
            }
        }

        private bool AllVariablesHaveValues(IEnumerable<IToken> tokens)
        {
            // All is true for an empty set, so a literal with no variable siblings always passes.
            return tokens.Cast<VariableToken>().All(varToken => !string.IsNullOrWhiteSpace(varToken.Value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
