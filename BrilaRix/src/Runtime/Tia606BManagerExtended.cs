/*
 * Builds a tree of expressions from a list of string tokens. GetTokenizedForm turns each string
 * into a variable, bracket or literal token. ProcessTokens nests the tokens between an opening
 * bracket and its matching closing bracket under a new child Expression and recurses into it.
 * EvaluateExpression runs both steps under a fresh ROOT expression, optionally filling variable
 * values from a dictionary.
 */
using BrilaRix.Model.Tia;
using System;
using System.Collections.Generic;

namespace BrilaRix.Runtime
{
    public partial class Tia606BManager
    {
        /// <summary>
        /// Flat list of each nested Expression and each kept token, in the order ProcessTokens
        /// visits them; EvaluateExpression replaces it, while direct calls to ProcessTokens append
        /// to it.
        /// </summary>
        public List<IToken> Tokens { get; set; }

        /// <summary>
        /// Transforms a token list by supplied values and creates a tree presentation
        /// </summary>
        /// <param name="tokenValues">if tokenValues == null then all the tokens form is preserved</param>
        public Expression EvaluateExpression(IList<string> tokens, IDictionary<string, string> tokenValues = null)
        {
            Tokens = new List<IToken>();
            var rootExpression = new Expression("ROOT");
            var processTokens = GetTokenizedForm(tokens);
            ProcessTokens(processTokens, rootExpression, tokenValues);
            return rootExpression;
        }

        public void ProcessTokens(List<IToken> tokens, Expression rootExpression, IDictionary<string, string> tokenValues = null)
        {
            for (var i = 0; i < tokens.Count; i++)
            {
                var token = tokens[i];
                if (OpenedBracket(token))
                {
                    // lastIndex is the last token inside the group; for [ a [ b ] ] with i = 0 it
                    // is 4, so GetRange(1, 4) takes a [ b ] and the loop's increment moves i to
                    // the closing bracket at 5.
                    var lastIndex = GetClosedIndex(i, tokens);
                    var count = lastIndex - i;
                    var listExp = tokens.GetRange(i + 1, count);
                    i = lastIndex;

                    var expression = new Expression
                    {
                        Parent = rootExpression
                    };
                    rootExpression.Children.Add(expression);
                    Tokens.Add(expression);
                    ProcessTokens(listExp, expression, tokenValues);
                }
                else
                {
                    // Only literal and variable tokens are added to the tree; anything else
                    // reaching this branch is dropped.
                    if (token is Token)
                    {
                        if (token is LiteralToken || token is VariableToken)
                        {

                            // The value is written into the token object itself; a name missing
                            // from tokenValues keeps its current Value.
                            if (token is VariableToken && tokenValues != null && tokenValues.ContainsKey(((VariableToken)token).Name))
                            {
                                var variable = ((VariableToken)token);
                                variable.Value = tokenValues[variable.Name];
                            }
                            ((Token)token).Parent = rootExpression;
                            Tokens.Add(token);
                            rootExpression.Children.Add(token);
                        }
                    }
                }
            }
        }

        private int GetClosedIndex(int currentIndex, List<IToken> tokens)
        {
            // Depth starts at 1 for the opening bracket; later closing brackets lower it and
            // opening ones raise it, and at 0 the index just before that closing bracket is
            // returned.
            var nrBracket = 1;
            for (var i = currentIndex; i < tokens.Count; i++)
            {
                for (var j = i + 1; j < tokens.Count; j++)
                {
                    if (ClosedBracket(tokens[j]))
                        nrBracket--;
                    else if (OpenedBracket(tokens[j]))
                        nrBracket++;
                    if (nrBracket == 0)
                    {
                        return j - 1;
                    }
                }

            }
            // Reached when no scan brings the depth to zero.
            throw new Exception("Not closed");
        }

        private static bool ClosedBracket(IToken token)
        {
            return token is BracketToken && ((BracketToken)token).Bracket == BracketToken.BracketType.Closed;
        }

        private static bool OpenedBracket(IToken symbol)
        {
            return symbol is BracketToken && ((BracketToken)symbol).Bracket == BracketToken.BracketType.Opened;
        }

        public List<IToken> GetTokenizedForm(IList<string> strTokens)
        {
            var tokenList = new List<IToken>();
            foreach (var atomToken in strTokens)
            {
                // A string without a leading @ that is a key in Instance.Variables becomes a
                // variable, @[ and @] become brackets, and any other string becomes a literal
                // without its first character, so @abc gives abc.
                if (!atomToken.StartsWith("@") && Instance.Variables.ContainsKey(atomToken))
                    tokenList.Add(new VariableToken(atomToken));
                else if (atomToken.Equals("@["))
                    tokenList.Add(new BracketToken(BracketToken.BracketType.Opened));
                else if (atomToken.Equals("@]"))
                    tokenList.Add(new BracketToken(BracketToken.BracketType.Closed));
                else
                    tokenList.Add(new LiteralToken(atomToken.Substring(1)));
            }

            return tokenList;
        }
    }
}
