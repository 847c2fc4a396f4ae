using BrilaRix.CommonUtils;
using Xunit;

namespace BrilaRix.Tests
{
    // The migration utility's shared session: once disposed, the next caller gets a new one.
    [Collection("formats database")]
    public class DatabaseMigrationTests
    {
        public DatabaseMigrationTests(FormatsDatabase database)
        {
        }

        [Fact]
        public void ADisposedMigrationUtilityOpensANewSession()
        {
            DataBaseMigrationUtils.Insance().UpdateDbVersion(9);
            DataBaseMigrationUtils.Insance().Dispose();
            DataBaseMigrationUtils.Insance().Dispose();

            Assert.Equal(9, DataBaseMigrationUtils.Insance().GetDbVersion().Version);
        }
    }
}
