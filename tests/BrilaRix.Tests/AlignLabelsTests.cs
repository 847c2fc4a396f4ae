using System.Linq;
using BrilaRix.Model;
using BrilaRix.ViewModel;
using Xunit;

namespace BrilaRix.Tests
{
    // The print-alignment page: the labels the mode picks are outlined, the others stay empty.
    public class AlignLabelsTests
    {
        [Fact]
        public void OneRowOutlinesTheFirstRowInOpaqueBlack()
        {
            var format = new Format { Page = new Page { Layout = new Layout { Rows = 2, Columns = 2 } } };

            var labels = new AlignLabelsBuilder().GetLabels(AlignMode.OneRow, format);

            // Labels come in row order, so OneRow on a 2 x 2 layout outlines only the first two.
            Assert.Equal(new[] { true, true, false, false }, labels.Select(l => l.Border != null));
            var pens = labels.Take(2).SelectMany(l => new[] { l.Border.LeftBorder, l.Border.TopBorder, l.Border.RightBorder, l.Border.BottomBorder });
            // All four sides of each outline use the same colour, 0xFF000000 read as a signed int.
            Assert.All(pens, pen => Assert.Equal(unchecked((int)0xFF000000), pen.Color));
        }
    }
}
