/*
 * Runs the bootstrap program's Main in-process. With no arguments it builds the local database
 * from the seed file formats.pemex in the folder layout that the test prepares, and the row counts
 * are then checked over SqlCeConnection. In copy mode with only a source file, it prints a message
 * and returns -1.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace DbBootstrap.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Main is the entry point of the assembly that defines ApplicationArguments, and its int
        /// result is the exit code.
        /// </summary>
        private static int RunMain(params string[] args)
        {
            var main = typeof(ApplicationArguments).Assembly.EntryPoint;
            return (int)main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void CreateJobFillsTheDatabaseFromTheSeedFile()
        {
            var root = Path.Combine(Path.GetTempPath(), "dbbootstrap-" + Guid.NewGuid().ToString("N"));
            // The database goes to |DataDirectory|\..\..\..\..\BrilaRix\Resources\brilarix.sdf.
            var dataDirectory = Directory.CreateDirectory(Path.Combine(root, "a", "b", "c", "d")).FullName;
            Directory.CreateDirectory(Path.Combine(root, "BrilaRix", "Resources"));
            Directory.CreateDirectory(Path.Combine(root, "Resources"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "formats.pemex"), Path.Combine(root, "Resources", "formats.pemex"));
            var previousDirectory = Environment.CurrentDirectory;
            AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            // The program starts in root, next to Resources\formats.pemex; the previous folder is
            // restored in finally.
            Environment.CurrentDirectory = root;
            Console.SetIn(new StringReader(Environment.NewLine));
            try
            {
                // Without arguments Main runs the create job, and 0 means it succeeded.
                Assert.Equal(0, RunMain());
            }
            finally
            {
                Environment.CurrentDirectory = previousDirectory;
            }

            using (var connection = new SqlCeConnection("Data Source=" + Path.Combine(root, "BrilaRix", "Resources", "brilarix.sdf")))
            {
                connection.Open();
                // These counts come from the seed file: three printer types, three media types,
                // seven formats, one template image linked to a format, and format CT-25 tied to
                // printer type Thermal.
                Assert.Equal(3L, Count(connection, "SELECT COUNT(*) FROM PrinterType"));
                Assert.Equal(3L, Count(connection, "SELECT COUNT(*) FROM MediaType"));
                Assert.Equal(7L, Count(connection, "SELECT COUNT(*) FROM Format"));
                Assert.Equal(1L, Count(connection, "SELECT COUNT(*) FROM TemplateImage WHERE Format_id IS NOT NULL"));
                Assert.Equal(1L, Count(connection, "SELECT COUNT(*) FROM Format f JOIN PrinterType p ON f.PrinterType = p.Id WHERE p.Name = 'Thermal' AND f.Name = 'CT-25'"));
            }
        }

        [Fact]
        public void CopyModeWithoutRemoteArgumentsIsRefused()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                // -c with only -s is missing the target name, host and credentials, so Main prints
                // Incomplete arguments and returns -1.
                Assert.Equal(-1, RunMain("-c", "-s", "local.sdf"));
            }
            finally
            {
                Console.SetOut(previous);
            }
            Assert.Contains("Incomplete arguments", output.ToString());
        }

        /// <summary>
        /// Convert.ToInt64 turns the provider's boxed COUNT(*) result into a long, so it compares
        /// with the 3L-style literals.
        /// </summary>
        private static long Count(SqlCeConnection connection, string sql)
        {
            using (var command = new SqlCeCommand(sql, connection))
                return Convert.ToInt64(command.ExecuteScalar());
        }
    }
}
