/*
 * Runs the schema migration from 1.1 to 1.2 and reads and writes the stored database version, all
 * through one NHibernate session held in a static property. Insance() opens that session and
 * creates a new instance whenever either is missing, so callers get the instance through it before
 * any other call. Dispose closes the shared session and clears it, and the next Insance() starts
 * fresh. The migration checks INFORMATION_SCHEMA before each change. It adds a column and
 * backfills data, then creates the version table and stores the format version from application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrilaRix.Model.DB;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Util;

namespace BrilaRix.CommonUtils
{
    class DataBaseMigrationUtils : IDisposable
    {
        #region Singleton
        public DataBaseMigrationUtils()
        {
        }

        private static DataBaseMigrationUtils _instance;

        /// <summary>
        /// The instance and the session are replaced together when either is null, for example
        /// after Dispose has cleared Session.
        /// </summary>
        public static DataBaseMigrationUtils Insance()
        {
            if (_instance == null || Session == null)
            {
                Session = DbSessionProvider.Instance.OpenSession();
                _instance = new DataBaseMigrationUtils();
            }

            return _instance;
        }

        /// <summary>
        /// Finalizing any instance disposes the shared static session, as an explicit Dispose
        /// would.
        /// </summary>
        ~DataBaseMigrationUtils()
        {
            Dispose();
        }

        public void Dispose()
        {
            Session?.Dispose();
            Session = null;
            GC.SuppressFinalize(this);
        }

        private static ISession Session { get; set; }

        #endregion

        #region DbVersion

        /// <summary>
        /// Reads the current row through GetDbVersion inside the same transaction and saves it with
        /// the new value; when no row with Id 1 exists, a new DbVersion is saved instead.
        /// </summary>
        public void UpdateDbVersion(long version)
        {
            using (var tran = Session.BeginTransaction())
            {
                var dbVersion = GetDbVersion();
                dbVersion.Version = version;
                Session.SaveOrUpdate(dbVersion);
                Session.Flush();
                tran.Commit();
            }
        }

        /// <summary>
        /// Loads every DbVersion row and keeps only the one whose Id is 1. An empty table, or one
        /// without that Id, yields a new unsaved DbVersion, so callers never receive null.
        /// </summary>
        public DbVersion GetDbVersion()
        {
            DbVersion dbVersion = null;
            var versions = Session.Query<DbVersion>().ToList();
            if (versions.Any())
            {
                dbVersion = versions.FirstOrDefault(x => x.Id == 1);
            }

            if (dbVersion == null)
            {
                dbVersion = new DbVersion();
            }

            return dbVersion;
        }

        /// <summary>
        /// Example: a stored Version of 5 becomes 6, written through UpdateDbVersion, which reads
        /// the row a second time inside its transaction.
        /// </summary>
        public void IncrementDbVersion()
        {
            var newVersion = GetDbVersion().Version + 1;
            UpdateDbVersion(newVersion);
        }

        #endregion

        #region Migration

        private static readonly log4net.ILog AnotarLogger = log4net.LogManager.GetLogger(typeof(DataBaseMigrationUtils).FullName);

        /// <summary>
        /// Update database from 1.1 to 1.2 version
        /// Add PrinterGroup column.
        /// Create Db Version table.
        /// </summary>
        public void UpdateDatabase_from_1_1_to_1_2()
        {
            AnotarLogger.DebugFormat("Start update app from 1.1 to 1.2");

            // When the setting is on, CurrentFormatVersion from the previous settings version is
            // carried over and saved before the version-table step below reads it.
            if (Properties.Settings.Default.InstallUpdateFormats)
            {
                AnotarLogger.DebugFormat("Start Install Update Formats");
                object previousFormatVersion = Properties.Settings.Default.GetPreviousVersion("CurrentFormatVersion");
                if (previousFormatVersion != null)
                {
                    Properties.Settings.Default.CurrentFormatVersion = (long)previousFormatVersion;
                    AnotarLogger.DebugFormat("CurrentFormatVersion: " + Properties.Settings.Default.GetPreviousVersion("CurrentFormatVersion")?.ToString());
                    Properties.Settings.Default.Save();
                }
                AnotarLogger.DebugFormat("Finish Install Update Formats");
            }

            if (!HasPrinterTypeGroupColumn())
            {
                AnotarLogger.DebugFormat("Start add Printer Type Column");
                AddPrinterTypeGroupColumn();
                AnotarLogger.DebugFormat("Finish add Printer Type Column");
            }

            // The version is written only when the table is created here, so an existing DbVersion
            // table keeps its stored value.
            if (!HasDbVersionTable())
            {
                AnotarLogger.DebugFormat("Start add db Version");
                CreateDbVersionTable();
                UpdateDbVersion(Properties.Settings.Default.CurrentFormatVersion);
                AnotarLogger.DebugFormat("Stop add db Version");
            }

            AnotarLogger.DebugFormat("Finish update app from 1.1 to 1.2");
        }

        private void CreateDbVersionTable()
        {
            var sqlCreateTable = "CREATE TABLE DbVersion (Id INT NOT NULL,Version INT);";
            using (var tran = Session.BeginTransaction())
            {
                // Clearing the session detaches loaded entities, so the Flush after the DDL has no
                // pending entity changes to write.
                Session.Clear();
                Session.CreateSQLQuery(sqlCreateTable).List();
                Session.Flush();
                tran.Commit();
            }
        }

        /// <summary>
        /// Add printer group for printer types
        /// Add name format for formats
        /// </summary>
        protected void AddPrinterTypeGroupColumn()
        {
            string sqlCreatePrinterGroup = "ALTER TABLE PrinterType ADD PrinterGroup NVARCHAR(255)";
            using (var tran = Session.BeginTransaction())
            {
                Session.CreateSQLQuery(sqlCreatePrinterGroup).List();
                // These entities are loaded into the session, so the Flush below writes the
                // changed PrinterGroup values without an explicit save. Example: "PES 400" gets
                // "Embosser", and any other name becomes its own group.
                Session.Query<Model.PrinterType>().ToList().ForEach(f =>
                {
                    f.PrinterGroup = IsEmbosser(f.Name) ? "Embosser" : f.Name;
                });
                
                // Only formats with a null or empty PartName change; they take their Name.
                Session.Query<Model.Format>().ToList().Where(format => string.IsNullOrEmpty(format.PartName))
                    .ForEach(format =>
                    {
                        format.PartName = format.Name;
                        Session.SaveOrUpdate(format);
                    });
                
                Session.Flush();
                tran.Commit();
            }
        }

        protected bool HasPrinterTypeGroupColumn()
        {
            return HasAnyResult("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE  TABLE_NAME='PrinterType' AND COLUMN_NAME='PrinterGroup'");
        }

        protected bool HasDbVersionTable()
        {
            return HasAnyResult("SELECT * FROM INFORMATION_SCHEMA.TABLES where TABLE_NAME='DbVersion'");
        }

        /// <summary>
        /// True when the query returns at least one row.
        /// </summary>
        private bool HasAnyResult(string query)
        {
            return Session.CreateSQLQuery(query).List().Any();
        }

        private static bool IsEmbosser(string printerType)
        {
            var embosserPrinters = new[] { "PES 197 / PES 197E", "PES 400" };
            return embosserPrinters.Contains(printerType);
        }

        #endregion
    }
}
