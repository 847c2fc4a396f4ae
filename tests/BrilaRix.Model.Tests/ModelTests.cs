using System.Linq;
using BrilaRix.Model;
using BrilaRix.Model.DocumentNs;
using BrilaRix.Model.LabelNs;
using BrilaRix.Model.UI;
using Newtonsoft.Json;
using Xunit;

namespace BrilaRix.Model.Tests
{
    public class ModelTests
    {
        [Fact]
        public void FavoriteFormatEqualityIgnoresCreated()
        {
            // Created keeps its default here and b's is a day later, so equality, == and the hash
            // code all have to ignore Created for these three checks to pass.
            var a = new FavoriteFormat { FormatName = "F", PrinterTypeName = "P", IsTemplate = true };
            var b = new FavoriteFormat { FormatName = "F", PrinterTypeName = "P", IsTemplate = true, Created = a.Created.AddDays(1) };
            Assert.Equal(a, b);
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // IsTemplate does count: changing it alone must break equality.
            b.IsTemplate = false;
            Assert.NotEqual(a, b);
        }

        [Fact]
        public void EqualRecentFormatsAreOneInASet()
        {
            var a = new RecentFormat { FormatName = "F", PrinterTypeName = "P" };
            // Distinct goes by Equals and GetHashCode, so two separately built recent formats with
            // the same names must collapse to one.
            Assert.Single(new[] { a, new RecentFormat { FormatName = "F", PrinterTypeName = "P" } }.Distinct());
        }

        [Fact]
        public void MissingValuesReadAsEmpty()
        {
            Assert.True(new Paragraph().IsEmpty());
            Assert.Equal("", new Page()["Layout"]);                                        // no layout: nothing to validate
            Assert.Null(JsonConvert.DeserializeObject<SeriesPart>("{\"prefix\": null}").Prefix);
            Assert.Null(new Document().GetSeriesByUid("1"));                              // a document without series
            // The password must not appear in the project's text form.
            Assert.DoesNotContain("secret", new Project { Password = "secret" }.ToString());
        }
    }
}
