/*
 * Tests FormatLoaderSystemData against SQL Server Compact files in the temp folder. One test
 * creates the PrinterType and Format tables with one row each and reads them back. The other
 * points the loader at a path where no table was ever written and expects empty lists.
 */
using CADConnect.Implementations;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Xunit;

namespace CADConnect.Tests
{
    public class FormatLoaderSystemDataTests
    {
        private static void Execute(SqlCeConnection conn, string sql, params object[] values)
        {
            using (var cmd = new SqlCeCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    var parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    cmd.Parameters.Add(parameter);
                }
                cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ReadsFormatsAndPrinterTypes_FromTheFormatsDatabase()
        {
            string connectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf");
            // This setup connection is disposed at the end of the block, before the loader opens
            // the same file.
            using (var conn = new SqlCeConnection(connectionString))
            {
                conn.Open();
                Execute(conn, "CREATE TABLE PrinterType (Id INT NOT NULL PRIMARY KEY, Name NVARCHAR(255), PrinterGroup NVARCHAR(255))");
                Execute(conn, "CREATE TABLE Format (Id INT NOT NULL PRIMARY KEY, Name NVARCHAR(255), Label_Height REAL, Label_Width REAL, PrinterType INT)");
                Execute(conn, "INSERT INTO PrinterType (Id, Name, PrinterGroup) VALUES (@p0, @p1, @p2)", 3, "Thermal", "Desktop");
                Execute(conn, "INSERT INTO Format (Id, Name, Label_Height, Label_Width, PrinterType) VALUES (@p0, @p1, @p2, @p3, @p4)", 7, "Tag 12x40", 12.5f, 40f, 3);
            }
            var loader = new FormatLoaderSystemData(connectionString);

            var format = loader.GetFormats().Single();
            var printerType = loader.GetPrinterTypes().Single();

            Assert.Equal(7, format.Id);
            Assert.Equal("Tag 12x40", format.Name);
            // LabelSize shows height, then width, each with two decimals: 12.5 and 40 give (12.50
            // x 40.00).
            Assert.Equal("(12.50 x 40.00)", format.LabelSize);
            // PrinterType holds the key 3 of the printer type row, not its name.
            Assert.Equal(3, format.PrinterType);
            Assert.Equal(3, printerType.Id);
            Assert.Equal("Thermal", printerType.Name);
            Assert.Equal("Desktop", printerType.PrinterGroup);
        }

        [Fact]
        public void ADatabaseWithoutTheTables_GivesEmptyLists()
        {
            // Nothing has been written at this path, yet both calls return empty lists instead of
            // throwing.
            var loader = new FormatLoaderSystemData("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));

            Assert.Empty(loader.GetFormats());
            Assert.Empty(loader.GetPrinterTypes());
        }
    }
}
