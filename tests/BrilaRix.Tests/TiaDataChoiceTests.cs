/*
 * Tests that TIAViewModel.FillWithContent turns its Tia606Bs entries into document labels, and
 * that AddTia copies the current entry's range into the list.
 */
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.Tia;
using BrilaRix.ViewModel;
using Xunit;

namespace BrilaRix.Tests
{
    // The wizard's TIA-606-B data choice: the identifiers entered on its page become the labels.
    public class TiaDataChoiceTests
    {
        [Fact]
        public void RangeValuesOfThePatternGiveOneLabelPerNumberInOneGroup()
        {
            var viewModel = new TIAViewModel();
            // Identifier 517 (ANSI): [[c1-]b1-][f1]s1-an; the page writes the range into nx and ny.
            viewModel.Tia606Bs.Add(new Tia606B
            {
                Pattern = "@[@[c1@-@]b1@-@]@[f1@]s1@-aa@[nx@[ny@]@]",
                Values = new Dictionary<string, string> { { "s1", "A" }, { "aa", "PP" }, { "nx", "1" }, { "ny", "3" } }
            });

            // nx 1 to ny 3 gives three labels, each ending in a two-digit number after aa's value,
            // and all three share one group with indexes 0 to 2; the optional parts without values
            // add nothing.
            Document document = viewModel.FillWithContent(new Document());

            Assert.Equal(new[] { "A-PP01", "A-PP02", "A-PP03" },
                document.Labels.Select(l => ((TextPart)((Paragraph)l.InlineContent[0]).Content[0]).Text));
            Assert.Equal(new[] { 0, 1, 2 }, document.Groups.Single().LabelIdxs);
        }

        [Fact]
        public void AnAddedEntryKeepsItsRange()
        {
            var viewModel = new TIAViewModel();
            viewModel.CurrentTia606B.RangeFrom = "1";
            viewModel.CurrentTia606B.RangeTo = "3";

            // AddTia appends an entry to Tia606Bs that keeps the RangeFrom and RangeTo of
            // CurrentTia606B.
            viewModel.AddTia();

            Assert.Equal(new[] { "1", "3" }, new[] { viewModel.Tia606Bs[0].RangeFrom, viewModel.Tia606Bs[0].RangeTo });
        }
    }
}
