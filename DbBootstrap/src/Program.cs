/*
 * Command-line tool that either seeds a local SQL Server Compact database from a bundled data
 * file, or copies media types, printer types and formats from a local file into a remote SQL
 * Server database. Main parses the options into ApplicationArguments and calls Copy when the copy
 * flag is set, otherwise CreateData. Copy reads through a DbSessionProvider session without
 * touching its schema and writes through a DbRemote session, whose schema is recreated when it
 * opens. CreateData stores its session in the static Session field, which BootstrapDataBaseData
 * then uses to save the file's contents in one transaction.
 */
using BrilaRix.Model;
using BrilaRix.Model.Mapping;
using BrilaRix.Runtime;
using System;
using NHibernate;
using NHibernate.Util;
using Fclp;

namespace DbBootstrap
{
    internal class Program
    {
        /// <summary>
        /// Set by CreateData before BootstrapDataBaseData runs; Copy works with its own local
        /// sessions instead.
        /// </summary>
        private static ISession Session;

        public static int Main(string[] args)
        {
            var parser = new FluentCommandLineParser<ApplicationArguments>();

            parser.Setup(arg => arg.Copy)
             .As('c', "copy")
             .WithDescription("Copy local DB to remote mode");

            parser.Setup(arg => arg.SourceDb)
             .As('s', "source")
             .WithDescription("Full path to local sdf database");

            parser.Setup(arg => arg.RemoteDbName)
             .As('n', "dbName")
             .WithDescription("Remote Database name");

            parser.Setup(arg => arg.DbHost)
             .As('h', "host")
             .WithDescription("Remote Database Host");

            parser.Setup(arg => arg.DbUser)
             .As('u', "user")
             .WithDescription("Remote Database User");

            parser.Setup(arg => arg.DbPassword)
             .As('p', "password")
             .WithDescription("Remote Database Password");
            
            parser.SetupHelp("?", "help").Callback(text => Console.WriteLine(text));
            // The help text is printed on every run, before parsing, and not only when ? or help
            // is given.
            parser.HelpOption.ShowHelp(parser.Options);
            
            var result = parser.Parse(args);

            if (!result.HasErrors && !result.HelpCalled)
            {
                if (parser.Object.Copy)
                {
                    // Only the remote connection values are checked; SourceDb may be empty and is
                    // passed on as it is.
                    if (string.IsNullOrWhiteSpace(parser.Object.DbHost) ||
                        string.IsNullOrWhiteSpace(parser.Object.RemoteDbName) ||
                        string.IsNullOrWhiteSpace(parser.Object.DbUser) ||
                        string.IsNullOrWhiteSpace(parser.Object.DbPassword))
                    {
                        Console.WriteLine("Incomplete arguments");
                        return -1;
                    }
                    
                    Copy(parser.Object);
                }
                else
                {
                    Console.WriteLine("Creating SQL CE database");
                    CreateData(parser.Object);
                }
                    
            }
            else
            {
                // Parse errors and an explicit help request both end up here and still exit with
                // 0; only incomplete copy arguments return -1.
                Console.WriteLine(result.ErrorText);
            }

            return 0;
        }

        public static void Copy(ApplicationArguments appArguments)
        {
            // false keeps the local schema and data as they are; CreateSession still prefixes
            // SourceDb with |DataDirectory|.
            var localSession = DbSessionProvider.CreateSession(false, appArguments.SourceDb);
            // Opening the remote session recreates its tables, so the copy always starts from
            // empty remote tables.
            var remoteSession = DbRemote.CreateSession(appArguments.DbHost, appArguments.RemoteDbName, appArguments.DbUser, appArguments.DbPassword);


            #region MediaTypes
            var localMediaTypes = localSession.QueryOver<MediaType>().List();

            localMediaTypes.ForEach(mediaType => {
                // Merge copies each entity's state into the remote session, and Flush writes it
                // before the next entity is handled.
                remoteSession.Merge(mediaType);
                remoteSession.Flush();
            });

            Console.WriteLine("Copied " + localMediaTypes.Count + " Media Types");

            #endregion

            #region PrinterTypes
            var localPrinterTypes = localSession.QueryOver<PrinterType>().List();

            localPrinterTypes.ForEach(printerType =>
            {
                remoteSession.Merge(printerType);
                remoteSession.Flush();
            });

            Console.WriteLine("Copied " + localPrinterTypes.Count + " Printer Types");

            #endregion

            #region Formats

            var localFormats = localSession.QueryOver<Format>().List();

            localFormats.ForEach(format => {
                // The lazy TemplateImages collection has to be loaded while the format is still
                // attached to the local session, because it is read after the eviction.
                NHibernate.NHibernateUtil.Initialize(format.TemplateImages);
                localSession.Evict(format);
                // With the object evicted and its id cleared, Persist on the remote session treats
                // the format as a new entity.
                format.Id = null;

                if (format.TemplateImages != null)
                {
                    // The images are rebuilt as new objects that carry only ImageId and Content;
                    // an empty collection comes back as null and replaces the original.
                    var images = RecreateTemplateImages(format);
                    localSession.Evict(format);
                    format.TemplateImages = images;
                }
                else
                {
                    localSession.Evict(format);
                }

                    remoteSession.Persist(format);
                });

                // This single flush after the loop writes all persisted formats.
                remoteSession.Flush();

            Console.WriteLine("Copied " + localFormats.Count + " Formats");

            #endregion

            // Each Dispose also disposes the session's factory, which CreateSession built for that
            // session alone.
            DbRemote.Dispose(remoteSession);
            DbSessionProvider.Dispose(localSession);
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no images, so in Copy a format
        /// with 0 images ends up with TemplateImages set to null.
        /// </summary>
        private static System.Collections.Generic.IList<TemplateImage> RecreateTemplateImages(Format format)
        {
            System.Collections.Generic.IList<TemplateImage> newImages = null;

            if (format.TemplateImages.Count > 0)
            {
                newImages = new System.Collections.Generic.List<TemplateImage>();

                foreach (var image in format.TemplateImages)
                {
                    var data = image.Content;

                    var t = new TemplateImage()
                    {
                        ImageId = image.ImageId,
                        Content = data
                    };
                    newImages.Add(t);
                }
            }

            return newImages;
        }

        public static void CreateData(ApplicationArguments applicationArguments)
        {            

            // With default arguments each CreateSession drops and recreates the schema of the
            // default file, so the second session below starts on empty tables.
            Session = DbSessionProvider.CreateSession();           

            DbSessionProvider.Dispose(Session);

            Session = DbSessionProvider.CreateSession();

            BootstrapDataBaseData();

            DbSessionProvider.Dispose(Session);

            Console.WriteLine();
            Console.WriteLine("Bootstrap ready. Press Enter to continue");
            // Blocks until Enter is pressed, so this mode needs an interactive console.
            Console.ReadLine();
        }
        private static FullDataFileManager _fileManager = FullDataFileManager.Instance;
        private static void BootstrapDataBaseData()
        {
          // A null result skips all saving and leaves the newly created tables empty.
          var list=  _fileManager.Open<UpdateDataWrapper>(@"Resources\formats.pemex");

            if (list != null)
            {
                // Printer types, media types and formats are saved in that order and committed
                // together; an exception before Commit leaves none of them committed, because
                // disposing an uncommitted NHibernate transaction rolls it back.
                using (var transaction = Session.BeginTransaction())
                {                 
                    list.PrinterTypes.ForEach((x) => Session.Save(x));
                    list.MediaTypes.ForEach((x) => Session.Save(x));
                    list.Formats.ForEach(format => { Session.Save(format); });
                    transaction.Commit();
                }
            }                              
           
        }
    }

    /// <summary>
    /// Filled by the parser in Main: Copy is bound to -c/--copy, and the other properties to the
    /// source and remote connection options.
    /// </summary>
    public class ApplicationArguments
    {
        public bool Copy { get; set; }
        public string SourceDb { get; set; }
        public string RemoteDbName { get; set; }
        public string DbHost { get; set; }
        public string DbUser { get; set; }
        public string DbPassword { get; set; }
    }

    /// <summary>
    /// Pairs printer type display names with 128x128 icon file names; the list is created with
    /// capacity 10 but holds seven entries.
    /// </summary>
    class PrinterTypeIconMap : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>
    {
        public PrinterTypeIconMap() : base(10)
        {
            this.AddRange(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("Dot Matrix", "DotMatrixPrinter_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("Thermal", "Thermal_icon_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("Laser/Inkjet", "Laser_Inkjet_icon_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("Thermal (Continuous Tape)", "Thermal-Continuous_icon_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("PES 197 / PES 197E", "PES197_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("Portable Thermal", "Portable_thermal_128x128.png"),
                new System.Collections.Generic.KeyValuePair<string, string>("Two-Sided Thermal Printer", "Two_Sided_Thermal_128x128.png"),
            });
        }
    }
}
