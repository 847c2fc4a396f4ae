using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using NHibernate;
using NHibernate.Linq;
using Xunit;

namespace BrilaRix.Tests
{
    // Formats management on the local formats database: the .pemef import, the format update
    // package and opening a .lmd.
    [Collection("formats database")]
    public class FormatsManagementTests
    {
        public FormatsManagementTests(FormatsDatabase database)
        {
        }

        [Fact]
        public void DbVersionIsWrittenWhileTheFormatsTransactionIsOpen()
        {
            // As UpdateFormats: its session has written in its open transaction when the version
            // is written through the migration utility's own session.
            using (ISession session = DbSessionProvider.Instance.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Save(new MediaType { Name = "Update Tape" });
                session.Flush();
                DataBaseMigrationUtils.Insance().UpdateDbVersion(77);
                transaction.Commit();
            }

            using (ISession session = DbSessionProvider.Instance.OpenSession())
            {
                Assert.Equal(77, session.Query<BrilaRix.Model.DB.DbVersion>().Single().Version);
                Assert.Single(session.Query<MediaType>().Where(m => m.Name == "Update Tape").ToList());
            }
        }
    }
}
