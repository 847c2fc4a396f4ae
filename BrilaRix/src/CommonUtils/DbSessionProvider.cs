/*
 * Builds one NHibernate session factory on first use and opens sessions from it. The DB app
 * setting chooses between SQL Server 2012 and a local SQL Server CE 4.0 database. The CE path uses
 * SqlServerCe40Driver, which sets explicit types on binary and large-string parameters. Dispose
 * drops the factory, so the next OpenSession builds a new one from the current configuration.
 */
using System.Configuration;
using System.Data;
using BrilaRix.Model.Mapping;
using BrilaRix.Properties;
using BrilaRix.Runtime;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Cfg;

namespace BrilaRix.CommonUtils
{
    class DbSessionProvider
    {
        private static DbSessionProvider _instance;
        private ISessionFactory sessionFactory;
        private NHibernate.Cfg.Configuration configuration;

        public static DbSessionProvider Instance
        {
            get { return _instance ?? (_instance = new DbSessionProvider()); }
        }

        private DbSessionProvider()
        {
        }

        /// <summary>
        /// Both branches read the EMContext connection string and replace its {AppDir} placeholder
        /// with the application base directory, so that entry must exist even for the remote case.
        /// Only the exact value "Remote" selects SQL Server with EMContextRemote and
        /// TemplateImageMapMsSql. Any other value, including a missing setting, selects SQL CE.
        /// ExposeConfiguration stores the built Configuration in the configuration field.
        /// </summary>
        protected ISessionFactory CreateSession()
        {
            var connectionString = ConfigurationManager.ConnectionStrings["EMContext"].ConnectionString
                .Replace("{AppDir}", AppManager.Instance.BaseDir);
            var dbtype = ConfigurationManager.AppSettings["DB"];

            if ("Remote".Equals(dbtype))
            {
                return Fluently.Configure()
                    .Database(
                        MsSqlConfiguration.MsSql2012.ConnectionString(
                            c => c.FromConnectionStringWithKey("EMContextRemote")).Dialect(
                            "NHibernate.Dialect.MsSql2012Dialect"))
                    .Mappings(m =>
                        m.FluentMappings.Add<FormatMap>().Add<MediaTypeMap>().Add<PrinterTypeMap>()
                            .Add<TemplateImageMapMsSql>().Add<DbVersionMap>())
                    .ExposeConfiguration(c => { configuration = c; })
                    .BuildSessionFactory();
            }
            else
            {
                var db = MsSqlCeConfiguration
                    .Standard
                    .ConnectionString(connectionString)
                    .Dialect("NHibernate.Dialect.MsSqlCe40Dialect");

                db.Driver<SqlServerCe40Driver>();

                return Fluently.Configure()
                    .Database(db)
                    .Mappings(m =>
                        m.FluentMappings.Add<FormatMap>().Add<MediaTypeMap>().Add<PrinterTypeMap>()
                            .Add<TemplateImageMap>().Add<DbVersionMap>())
                    .ExposeConfiguration(c => { configuration = c; })
                    .BuildSessionFactory();
            }
        }

        /// <summary>
        /// Open a new Session for request. DOES NOT OPEN A TRANSACTION.
        /// Call session.BeginTransaction to start one. 
        /// 
        /// USE: using (ISession ses = DbSessionProvider.Instance.OpenSession()) { }
        /// </summary>
        /// <returns></returns>
        public ISession OpenSession()
        {
            // The factory is built once; each later call opens a new session from it, which the
            // caller owns and disposes.
            if (sessionFactory == null)
            {
                sessionFactory = CreateSession();
            }

            return sessionFactory.OpenSession();
        }

        public void Dispose()
        {
            if (sessionFactory != null)
            {
                sessionFactory.Dispose();
            }

            sessionFactory = null;
            configuration = null;
        }
    }

    public class SqlServerCe40Driver : NHibernate.Driver.SqlServerCeDriver
    {
        private System.Reflection.PropertyInfo dbParamSqlDbTypeProperty;
        
        /// <summary>
        /// A throwaway command supplies a provider parameter, and its SqlDbType property is looked
        /// up by reflection once; InitializeParameter depends on this having run first.
        /// </summary>
        public override void Configure(System.Collections.Generic.IDictionary<string,string> settings)
        {
	        base.Configure(settings);
	        using(IDbCommand cmd = CreateCommand()) {
		        var dbParam = cmd.CreateParameter();
		        dbParamSqlDbTypeProperty = dbParam.GetType().GetProperty("SqlDbType");
	        }
        }
	
        protected override void InitializeParameter(System.Data.Common.DbParameter dbParam, string name, NHibernate.SqlTypes.SqlType sqlType)
        {
	        base.InitializeParameter(dbParam, name, sqlType);
	        // Binary values are sent as Image and string clobs as NText; every other type keeps
	        // the base driver's setting.
	        if (sqlType is NHibernate.SqlTypes.BinarySqlType) 
	        {
		        dbParamSqlDbTypeProperty.SetValue(dbParam, System.Data.SqlDbType.Image, null);
	        } 
	        else if (sqlType is NHibernate.SqlTypes.StringClobSqlType) 
	        {
		        dbParamSqlDbTypeProperty.SetValue(dbParam, System.Data.SqlDbType.NText, null);
	        }
        }
    }
}
