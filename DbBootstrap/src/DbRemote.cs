/*
 * Opens NHibernate sessions against a SQL Server 2012 database given by server, database, user and
 * password, and recreates the mapped schema there whenever a session is opened.
 * CreateSessionFactory builds the factory and captures the NHibernate configuration, which
 * OpenSession then hands to SchemaExport. The static CreateSession builds a fresh instance on each
 * call, and the static Dispose releases both a session and the factory that made it.
 */
using BrilaRix.Model.Mapping;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Tool.hbm2ddl;

namespace DbBootstrap
{
    public class DbRemote
    {
        private static DbRemote _instance;

        /// <summary>
        /// Created on first read and reused after that; the static CreateSession does not go
        /// through it.
        /// </summary>
        public static DbRemote Instance => _instance ?? (_instance = new DbRemote());

        private ISessionFactory sessionFactory;

        /// <summary>
        /// Filled by ExposeConfiguration during CreateSessionFactory and needed by SchemaExport in
        /// OpenSession, so it stays null until a factory has been built.
        /// </summary>
        private NHibernate.Cfg.Configuration configuration;

        private DbRemote() { }

        private ISessionFactory CreateSessionFactory(string server, string database, string username, string password)
        {
            return Fluently.Configure()
                .Database(MsSqlConfiguration
                    .MsSql2012.ConnectionString(c => c
                        .Server(server)
                        .Database(database)
                        .Username(username)
                        .Password(password))
            .Dialect("NHibernate.Dialect.MsSql2012Dialect"))
                .Mappings(m => m.FluentMappings
                    .Add<FormatMap>()
                    .Add<MediaTypeMap>() 
                    .Add<PrinterTypeMap>()                     
                    .Add<TemplateImageMapMsSql>())
                .ExposeConfiguration(c => configuration = c)
                .BuildSessionFactory();
        }

        public ISession OpenSession(string server, string database, string username, string password)
        {
            // The factory is built only on the first call; later calls on the same instance reuse
            // it and ignore their connection arguments.
            if (sessionFactory == null)
                sessionFactory = CreateSessionFactory(server, database, username, password);

            var session = sessionFactory.OpenSession();

            var schemaExport = new SchemaExport(configuration);

            // Drops and recreates the mapped tables over the session's own connection and echoes
            // the DDL to the console, so existing rows in those tables are lost.
            schemaExport.Execute(true, true, false, session.Connection, null);
            return session;
        }

        public void Dispose()
        {
            if (sessionFactory != null)
                sessionFactory.Dispose();

            sessionFactory = null;
            configuration = null;
        }

        public static ISession CreateSession(string server, string database, string username, string password)
        {
            var remote = new DbRemote();
            var session = remote.OpenSession(server, database, username, password);
            return session;
        }

        public static void Dispose(ISession session)
        {
            if (session != null)
            {
                session.Dispose();
                // The factory is disposed together with its session, which suits sessions from
                // CreateSession, whose factory belongs to that one session.
                session.SessionFactory.Dispose();
            }
        }
    }
}
