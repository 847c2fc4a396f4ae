using BrilaRix.Model;
using BrilaRix.Model.UI;
using Xunit;

namespace BrilaRix.Model.Tests
{
    public class ModelTests
    {
        [Fact]
        public void FavoriteFormatEqualityIgnoresCreated()
        {
            var a = new FavoriteFormat { FormatName = "F", PrinterTypeName = "P", IsTemplate = true };
            var b = new FavoriteFormat { FormatName = "F", PrinterTypeName = "P", IsTemplate = true, Created = a.Created.AddDays(1) };
            Assert.Equal(a, b);
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            b.IsTemplate = false;
            Assert.NotEqual(a, b);
        }
    }
}
