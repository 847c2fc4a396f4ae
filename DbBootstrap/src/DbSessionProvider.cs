/*
 * Opens NHibernate sessions on a SQL Server Compact 4.0 file, optionally dropping and recreating
 * the mapped schema first. Like DbRemote, CreateSessionFactory builds and caches the factory and
 * captures the configuration that OpenSession passes to SchemaExport. The static CreateSession
 * turns a file path into a connection string and uses a fresh provider per call. Its mappings add
 * DbVersionMap and use TemplateImageMap where the remote side uses TemplateImageMapMsSql.
 */
using BrilaRix.CommonUtils;
using BrilaRix.Model.Mapping;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Tool.hbm2ddl;

namespace DbBootstrap
{
    public class DbSessionProvider
    {
        private ISessionFactory sessionFactory;

        private NHibernate.Cfg.Configuration configuration;

        /// <summary>
        /// dbPath is already a complete connection string here, as built by CreateSession.
        /// </summary>
        private ISessionFactory CreateSessionFactory(string dbPath)
        {
            var persistenceConfigurer = MsSqlCeConfiguration.Standard
                .ConnectionString(dbPath)
                .Dialect("NHibernate.Dialect.MsSqlCe40Dialect")
                .Driver<SqlServerCe40Driver>();

            return Fluently.Configure()
                .Database(persistenceConfigurer)
                .Mappings(m => m.FluentMappings
                    .Add<FormatMap>().Add<MediaTypeMap>().Add<PrinterTypeMap>()
                    .Add<TemplateImageMap>().Add<DbVersionMap>())
                .ExposeConfiguration(c => configuration = c)
                .BuildSessionFactory();
        }

        private ISession OpenSession (string dbPath, bool reCreateSchema = true)
        {
            if(sessionFactory == null)
                sessionFactory = CreateSessionFactory(dbPath);

            var session = sessionFactory.OpenSession();

            if (reCreateSchema)
            {
                var schemaExport = new SchemaExport(configuration);

                // Drop runs on a connection of its own; Execute then creates the tables on the
                // session's connection, echoing the DDL to the console.
                schemaExport.Drop(true, true);
                schemaExport.Execute(true, true, false, session.Connection, null);
            }
            return session;
        }

        public void Dispose()
        {
            if(sessionFactory != null)
                sessionFactory.Dispose();

            sessionFactory = null;
            configuration = null;
        }

        public static ISession CreateSession(bool reCreateSchema = true, string dbPath = @"\..\..\..\..\BrilaRix\Resources\brilarix.sdf")
        {
            // The argument is appended to the |DataDirectory| prefix, so the default becomes Data
            // Source=|DataDirectory|\..\..\..\..\BrilaRix\Resources\brilarix.sdf, and a null path
            // leaves only the prefix.
            dbPath = @"Data Source=|DataDirectory|" + dbPath;

            var provider = new DbSessionProvider();
            var session = provider.OpenSession(dbPath, reCreateSchema);
            return session;
        }

        public static void Dispose(ISession session)
        {
            if (session != null)
            {
                session.Dispose();
                session.SessionFactory.Dispose();
            }
        }
    }
}
