/*
 * Tests the bootstrap program's copy job and what the main application reads from its result. The
 * RemoteServer fixture runs the create job once to build a local formats database in a temporary
 * tree, then starts a TdsServer on the port named by EMContextRemote. Run invokes the program's
 * entry point with the working folder, data directory and console redirected. One test compares
 * counts and joined rows between the local file and the copy. The other copies into the configured
 * catalog, runs the version migration and checks the application's queries against the local file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using BrilaRix.CommonUtils;
using BrilaRix.Model;
using NHibernate.Linq;
using SqlServer;
using Xunit;

// The create and copy jobs set the process's working folder, data directory and console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DbBootstrap.Tests
{
    // A local formats database made by the create job, and the SQL Server stand-in started
    // in-process on the port that App.config's EMContextRemote (004's remote database) names.
    public class RemoteServer : IDisposable
    {
        /// <summary>
        /// Builds the temporary tree, runs the create job and starts the server; the create job
        /// must finish before the server starts, because Copy later reads its file.
        /// </summary>
        public RemoteServer()
        {
            // The create job's database goes to |DataDirectory|\..\..\..\..\BrilaRix\Resources\brilarix.sdf.
            Root = Path.Combine(Path.GetTempPath(), "dbbootstrap-copy-" + Guid.NewGuid().ToString("N"));
            // Four nested folders a, b, c and d, so climbing four levels from the data directory
            // ends at Root.
            DataDirectory = Directory.CreateDirectory(Path.Combine(Root, "a", "b", "c", "d")).FullName;
            Directory.CreateDirectory(Path.Combine(Root, "BrilaRix", "Resources"));
            Directory.CreateDirectory(Path.Combine(Root, "Resources"));
            // The seed file is copied from the test output into Root\Resources, beside the folder
            // that Run starts in.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "formats.pemex"), Path.Combine(Root, "Resources", "formats.pemex"));
            LocalFile = Path.Combine(Root, "BrilaRix", "Resources", "brilarix.sdf");
            // With no arguments, Run performs the create job, and it fails the fixture unless the
            // program returns 0.
            Run();

            Remote = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["EMContextRemote"].ConnectionString);
            // DataSource is split at its comma and the second part is parsed as the port, so a
            // DataSource of host,14330 gives port 14330; the server keeps its files under
            // Root\server.
            Server = new TdsServer(Path.Combine(Root, "server"), int.Parse(Remote.DataSource.Split(',')[1]));
            Server.Start();
        }

        public string Root { get; private set; }

        public string DataDirectory { get; private set; }

        public string LocalFile { get; private set; }

        public SqlConnectionStringBuilder Remote { get; private set; }

        public TdsServer Server { get; private set; }

        // 002's Main as the console starts it, in the folder that holds Resources\formats.pemex;
        // gives what it printed.
        public string Run(params string[] args)
        {
            // The working folder and console output are saved so the finally block can put them
            // back.
            var previousDirectory = Environment.CurrentDirectory;
            var previousOutput = Console.Out;
            var printed = new StringWriter();
            // Sets the value that |DataDirectory| stands for in the program's connection strings.
            AppDomain.CurrentDomain.SetData("DataDirectory", DataDirectory);
            Environment.CurrentDirectory = Root;
            // Gives the program one empty line to read, so a console read returns at once instead
            // of waiting on real input.
            Console.SetIn(new StringReader(Environment.NewLine));
            Console.SetOut(printed);
            try
            {
                // The entry point of the assembly defining ApplicationArguments must return 0; the
                // assertion sits inside try, so the console and folder are restored even when it
                // fails.
                Assert.Equal(0, (int)typeof(ApplicationArguments).Assembly.EntryPoint.Invoke(null, new object[] { args }));
            }
            finally
            {
                Console.SetOut(previousOutput);
                Environment.CurrentDirectory = previousDirectory;
            }
            return printed.ToString();
        }

        // The copy job, from the local file (named from the data directory, as -s is) to the stand-in.
        public string Copy(string database)
        {
            // -c selects the copy job and -n names the target database; -h, -u and -p come from
            // the EMContextRemote string, so the program connects to the TdsServer started above.
            return Run("-c", "-s", @"\..\..\..\..\BrilaRix\Resources\brilarix.sdf",
                "-n", database, "-h", Remote.DataSource, "-u", Remote.UserID, "-p", Remote.Password);
        }

        public void Dispose()
        {
            // xUnit disposes the fixture after the last test of the class, and this stops the
            // server.
            Server.Dispose();
        }
    }

    /// <summary>
    /// One RemoteServer serves every test here, so both tests share the same local file and server;
    /// one copies into a database named copy, the other into the configured catalog.
    /// </summary>
    public class CopyJobTests : IClassFixture<RemoteServer>
    {
        private readonly RemoteServer server;

        public CopyJobTests(RemoteServer server)
        {
            this.server = server;
        }

        [Fact]
        public void CopyJobCopiesTheLocalDatabaseToSqlServer()
        {
            var output = server.Copy("copy");

            var remote = new SqlConnectionStringBuilder(server.Remote.ConnectionString) { InitialCatalog = "copy" };
            using (var local = new SqlCeConnection("Data Source=" + server.LocalFile))
            using (var copy = new SqlConnection(remote.ConnectionString))
            {
                local.Open();
                copy.Open();
                // Each entry is a table name and the word the job prints for it, split at the
                // colon; the counts must match, and the output must contain, for example, Copied 7
                // Formats when Format holds 7 rows.
                foreach (var table in new[] { "MediaType:Media Types", "PrinterType:Printer Types", "Format:Formats" })
                {
                    var count = Rows(local, "SELECT COUNT(*) FROM " + table.Split(':')[0]);
                    Assert.Equal(count, Rows(copy, "SELECT COUNT(*) FROM " + table.Split(':')[0]));
                    Assert.Contains("Copied " + count[0] + " " + table.Split(':')[1], output);
                }
                // The formats with their printer and media types, and the template images with their formats.
                const string links = "SELECT f.Name, f.TemplateDocument, p.Name, p.PrinterGroup, m.Name, i.ImageId, i.Content"
                    + " FROM Format f JOIN PrinterType p ON f.PrinterType = p.Id JOIN MediaType m ON f.MediaType = m.Id"
                    + " LEFT JOIN TemplateImage i ON i.Format_id = f.Id ORDER BY f.Name, i.ImageId";
                // Comparing joined rows checks that foreign keys still point at the matching rows
                // after the copy, not just that counts agree; the LEFT JOIN keeps formats that
                // have no image.
                Assert.Equal(Rows(local, links), Rows(copy, links));
            }
        }

        [Fact]
        public void RemoteStartCreatesTheDbVersionAndTheLandingPageListsTheCopiedFormats()
        {
            // Copies into the catalog named by EMContextRemote, replacing the database name used
            // in the other test.
            server.Copy(server.Remote.InitialCatalog);

            // App.OnStartup's database step; DbRemote maps no DbVersion, so the migration creates it.
            DataBaseMigrationUtils.Insance().UpdateDatabase_from_1_1_to_1_2();
            // After the migration, GetDbVersion must report the version held in the application's
            // CurrentFormatVersion setting.
            Assert.Equal(BrilaRix.Properties.Settings.Default.CurrentFormatVersion, DataBaseMigrationUtils.Insance().GetDbVersion().Version);

            // LandingPageViewModel's queries (its constructor goes on to build WPF views), FormatFilter's
            // printer group, and ShowLandingWizards' format looked up by name.
            using (var local = new SqlCeConnection("Data Source=" + server.LocalFile))
            using (var session = BrilaRix.CommonUtils.DbSessionProvider.Instance.OpenSession())
            {
                local.Open();
                var printerTypes = session.Query<PrinterType>().ToList();
                // The session's names are sorted ordinally in memory and compared with the local
                // file's ORDER BY Name result.
                Assert.Equal(Rows(local, "SELECT Name FROM PrinterType ORDER BY Name"), printerTypes.Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal(Rows(local, "SELECT Name FROM MediaType ORDER BY Name"), session.Query<MediaType>().ToList().Select(m => m.Name).OrderBy(n => n, StringComparer.Ordinal));
                var formats = session.Query<Format>().OrderBy(x => x.Name).ToList();
                Assert.Equal(Rows(local, "SELECT Name FROM Format ORDER BY Name"), formats.Select(f => f.Name));

                var last = formats.Last();
                // For a given printer type, FormatFilter lists the names of every printer type in
                // the same PrinterGroup; both sides are sorted, because only membership is
                // checked.
                var filter = new FormatFilter { PrinterType = last.PrinterType };
                Assert.Equal(printerTypes.Where(p => p.PrinterGroup == last.PrinterType.PrinterGroup).Select(p => p.Name).OrderBy(n => n), filter.GroupPrinterTypes.OrderBy(n => n));
                // Looks up the last format by name with its PrinterType included; its printer type
                // name must match the one from the first query.
                var found = session.Query<Format>().Include("PrinterType").FirstOrDefault(f => f.Name.Equals(last.Name));
                Assert.Equal(last.PrinterType.Name, found.PrinterType.Name);
            }
        }

        /// <summary>
        /// Reads each row of a query as one string with fields joined by |: byte arrays become
        /// Base64 and other values use invariant culture, so rows from SqlCe and SqlClient compare
        /// as text through DbConnection.
        /// </summary>
        private static List<string> Rows(DbConnection connection, string sql)
        {
            var rows = new List<string>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(string.Join("|", values.Select(v => v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v, CultureInfo.InvariantCulture))));
                    }
            }
            return rows;
        }
    }
}
