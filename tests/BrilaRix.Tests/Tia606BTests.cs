/*
 * Tests the TIA-606-B pattern engine through the shared Tia606BManager.Instance. GetTokens cuts a
 * pattern into tokens. EvaluateExpression turns those tokens and a value map into a tree of
 * optional groups and variables, and leaves the filled label text in manager.Tokens for the Text
 * helper to join. GetLegend and GetLegendsForTia606B turn a Tia606B entry into bracketed legends,
 * one for each number of its range. All tests share one manager, so each test reads manager.Tokens
 * straight after its own EvaluateExpression call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model.Tia;
using BrilaRix.Runtime;
using Xunit;

namespace BrilaRix.Tests
{
    // TIA-606-B: an identifier pattern is cut into tokens, filled with values and read back as
    // the label text and the legend.
    public class Tia606BTests
    {
        // ANSI pattern of identifier 511 (space): [[campus-]building-][floor]space
        private const string SpacePattern = "@[@[cc@-@]bb@-@]@[ff@]ss";

        /// <summary>
        /// Keeps only the entries of type Token, in order, and concatenates their Value; a null
        /// Value adds nothing to string.Concat.
        /// </summary>
        private static string Text(IEnumerable<IToken> tokens)
        {
            return string.Concat(tokens.OfType<Token>().Select(t => t.Value));
        }

        [Fact]
        public void PatternWithValuesGivesLabelTextAndLegend()
        {
            var manager = Tia606BManager.Instance;
            var values = new Dictionary<string, string> { { "cc", "CA" }, { "bb", "B1" }, { "ff", "2" }, { "ss", "A" } };

            // @[ and @] open and close an optional part and @- is a literal hyphen; each becomes a
            // token of its own, as does each two-letter variable name.
            var tokens = manager.GetTokens(SpacePattern);
            Assert.Equal(new[] { "@[", "@[", "cc", "@-", "@]", "bb", "@-", "@]", "@[", "ff", "@]", "ss" }, tokens);

            // With all four values set, the label drops the brackets and prints the values and
            // literals in order: CA, -, B1, -, 2, A gives CA-B1-2A.
            var root = manager.EvaluateExpression(tokens, values);
            Assert.Equal("CA-B1-2A", Text(manager.Tokens));
            // Two optional groups and the space: [[cc-]bb-], [ff], ss
            Assert.Equal(3, root.Children.Count);
            // The outer group [[cc-]bb-] is an Expression whose first child is the nested [cc-]
            // Expression.
            Assert.IsType<Expression>(root.Children[0]);
            Assert.IsType<Expression>(((Expression)root.Children[0]).Children[0]);
            // The third child is the bare variable ss, which holds its value A.
            Assert.Equal("A", ((VariableToken)root.Children[2]).Value);

            var tia = new Tia606B { Pattern = SpacePattern, Values = values };
            // The legend keeps the brackets of the optional parts and puts each value where its
            // variable name stood.
            Assert.Equal("[[CA-]B1-][2]A", manager.GetLegend(tia));
        }

        [Fact]
        public void RangeGivesOneLegendPerNumber()
        {
            // Identifier 512 (cabinet): [[[cc-]bb-][ff]ss.][xx]yy; xx takes the range number.
            var tia = new Tia606B
            {
                Pattern = "@[@[@[cc@-@]bb@-@]@[ff@]ss@.@]@[xx@]yy",
                Values = new Dictionary<string, string> { { "ss", "A" }, { "yy", "R" } },
                RangeFrom = "8",
                RangeTo = "10"
            };

            // The range 8 to 10 gives three legends, and xx takes the number as two digits (8
            // becomes 08); variables with no value print as nothing, while literal hyphens and
            // dots stay.
            var legends = Tia606BManager.Instance.GetLegendsForTia606B(tia);

            Assert.Equal(new[] { "[[[-]-][]A.][08]R", "[[[-]-][]A.][09]R", "[[[-]-][]A.][10]R" }, legends);
        }

        [Fact]
        public void ValueOfXxWinsOverTheRangeNumber()
        {
            var tia = new Tia606B
            {
                Pattern = "xxyy",
                Values = new Dictionary<string, string> { { "xx", "AB" }, { "yy", "07" } },
                RangeFrom = "1",
                RangeTo = "2"
            };

            // A value given for xx is used on every legend, so the range only sets the count: 1 to
            // 2 gives AB07 twice.
            Assert.Equal(new[] { "AB07", "AB07" }, Tia606BManager.Instance.GetLegendsForTia606B(tia));
        }

        [Fact]
        public void VariablesWithoutValuesKeepTheirTokens()
        {
            var manager = Tia606BManager.Instance;
            // Only bb has a value; cc stays a VariableToken with its name and a null Value and
            // adds nothing to the text, which leaves -B7.
            var root = manager.EvaluateExpression(manager.GetTokens("cc@-bb"), new Dictionary<string, string> { { "bb", "B7" } });

            var campus = (VariableToken)root.Children[0];
            Assert.Equal("cc", campus.Name);
            Assert.Null(campus.Value);
            Assert.Equal("-B7", Text(manager.Tokens));
        }

        [Fact]
        public void UnclosedOptionalPartIsRejected()
        {
            var manager = Tia606BManager.Instance;
            // An @[ without a matching @] makes EvaluateExpression, called here without values,
            // throw a plain Exception with the message Not closed.
            var error = Assert.Throws<Exception>(() => manager.EvaluateExpression(manager.GetTokens("@[cc@-bb")));
            Assert.Equal("Not closed", error.Message);
        }

        [Fact]
        public void PatchPanelPatternsFollowTheirDisplayForm()
        {
            var manager = Tia606BManager.Instance;
            var values = new Dictionary<string, string>
            {
                { "cc", "CA" }, { "bb", "B1" }, { "ff", "2" }, { "ss", "A" }, { "xx", "AB" }, { "yy", "07" },
                { "c1", "CA" }, { "b1", "B1" }, { "f1", "2" }, { "s1", "A" }, { "x1", "AB" }, { "y1", "07" }, { "r1", "7" }, { "r2", "8" }
            };
            // Finds the one class entry with the given identifier and its one pattern of the given
            // type, evaluates it with the shared values and returns the filled text; Single throws
            // unless exactly one matches.
            string LabelText(int identifier, string type)
            {
                manager.EvaluateExpression(manager.GetTokens(manager.ClassToIdents.Single(c => c.Identifier == identifier).Patterns.Single(p => p.Type == type).Pattern), values);
                return Text(manager.Tokens);
            }

            // The expected strings show how the forms differ: the ANSI pattern of 513 joins its
            // parts with hyphens, and the ISO pattern of 514 starts each part with + and ends with
            // a colon.
            Assert.Equal("CA-B1-2A.AB07-7_8", LabelText(513, Tia606BManager.ANSI));
            Assert.Equal("+CA+B1+2A.AB07+7_8:", LabelText(514, Tia606BManager.ISO));
        }
    }
}
