/*
 * Builds small .lmd files with the W writer and Convert helper from LMDFileTests, converts them,
 * and checks two page rules. A landscape file of two freely placed labels gives two documents,
 * each with the 210 x 297 page turned to 297 x 210. A badge holding one label gets label and
 * repeat sizes equal to the page less its margins.
 */
using System.Linq;
using System.Text;
using BrilaRix.LMD;
using Xunit;
using static BrilaRix.Model.Tests.LMDFileTests;

namespace BrilaRix.Model.Tests
{
    // How the page and label of a .lmd file become the formats of the project's documents.
    public class LMDConversionTests
    {
        [Fact]
        public void LandscapeFileOfFreelyPlacedLabelsTurnsEveryPage()
        {
            Project project = Convert(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Z(2).B(1);                   // paper type 1
                w.Z(3).Str("Free labels").Str("").Z(4).M(210).Z(2).M(297);
                w.Z(2).S(2);                                                             // two labels placed on the page
                foreach (double left in new[] { 10.0, 120.0 })
                    w.B(0).Z(5).M(left).Z(2).M(10).Z(4).M(80).Z(2).M(30).Z(12);
                w.B(1).B(0).B(0).Z(9).B(0).Z(3).B(0).Z(7).S(2);                          // landscape, 2 labels
                w.Z(2).B(0).Z(1).S(0).Z(2).B(0).Z(1).S(0);
            });

            Assert.Equal(2, project.Documents.Count);
            // Width and height are compared as one pair, so a page that was not turned (210, 297)
            // fails here.
            Assert.All(project.Documents, d => Assert.Equal(new[] { 297f, 210f }, new[] { d.Format.Page.Size.Width, d.Format.Page.Size.Height }));
        }

        [Fact]
        public void SingleLabelFillsItsPageInsideTheMargins()
        {
            Project project = Convert(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("LMDTST")); w.Z(2).B(2);                   // paper type 2: a badge
                w.Z(3).Str("Badge").Str("").Z(4).M(90).Z(2).M(55);
                // Margins of 2, 3, 4 and 5 mm on a 90 x 55 page leave 90 − 2 − 4 = 84 across and
                // 55 − 3 − 5 = 47 down, which are the sizes asserted below.
                w.Z(8).M(2).Z(2).M(3).Z(4).M(4).Z(2).M(5).B(0).Z(3).M(0).Z(2).B(0).Z(1); // margins L T R B
                w.B(0).B(0).B(0).Z(9).B(0).Z(3).B(0).Z(7).S(1);
                w.Z(2).B(0).Z(1).S(0);
            });

            Dimensions dimensions = Assert.Single(project.Documents).Format.Dimensions;
            Assert.Equal(new[] { 84f, 47f }, new[] { dimensions.Label.Width, dimensions.Label.Height });
            Assert.Equal(new[] { 84f, 47f }, new[] { dimensions.Repeat.Width, dimensions.Repeat.Height });
        }
    }
}
