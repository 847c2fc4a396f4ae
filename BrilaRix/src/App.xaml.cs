using System;
using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Windows;
using BrilaRix.CommonUtils;
using BrilaRix.Runtime.Cefsharp;
using BrilaRix.Runtime.Security;
using BrilaRix.View;
using BrilaRix.ViewModel;
using CefSharp;
using CefSharp.Wpf;
using DevExpress.Mvvm.POCO;
using TinyIoC;
using TinyMessenger;

namespace BrilaRix
{
    /// <summary>
    /// The program's start (Main is generated from App.xaml). Before the first window it sets
    /// up the log, AppManager and its culture, the message hub and the formats database; then it
    /// shows the licence window when there is no valid serial number (the program ends if it is
    /// closed without a key or the trial), then MainWindow.
    /// Arguments: [file] [-test output]; with -test the project read back from the editor is
    /// written to output and the program ends (LabelEditorViewModel.HandleIntegrationalTest).
    /// </summary>
    public partial class App : Application
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(App));

        public bool IsTestMode { get; private set; }

        public string TestPrintOutputProject { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The log4net section of app.config, with the PrintDocAppender that the label editor
            // reconfigures.
            log4net.Config.XmlConfigurator.Configure();

            // The editor page's images are served under document:// (DocumentSchemeHandlerFactory).
            var cefSettings = new CefSettings();
            cefSettings.RegisterScheme(new CefCustomScheme { SchemeName = DocumentSchemeHandlerFactory.SchemeName, SchemeHandlerFactory = new DocumentSchemeHandlerFactory() });
            Cef.Initialize(cefSettings);

            ReadArguments(e.Args);

            AppManager.Instance.LoadCulture();
            Thread.CurrentThread.CurrentCulture = AppManager.Instance.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = AppManager.Instance.CurrentCulture;
            // Admin mode (system formats editable, Excel and update-package exports shown) is the
            // AdminMode app setting, off as shipped.
            AppManager.Instance.AdminMode = "True".Equals(ConfigurationManager.AppSettings["AdminMode"]);

            TinyIoCContainer.Current.Register<ITinyMessengerHub>(new TinyMessengerHub());

            // Brings a formats database from version 1.1 up to 1.2; an up-to-date one is left as
            // it is.
            DataBaseMigrationUtils.Insance().UpdateDatabase_from_1_1_to_1_2();

            DispatcherUnhandledException += (sender, args) => log.Error("Unhandled exception", args.Exception);

            base.OnStartup(e);

            if (!LicenseAccepted())
            {
                Shutdown();
                return;
            }

            MainWindow = new MainWindow();
            MainWindow.Show();
        }

        private bool LicenseAccepted()
        {
            var licenseViewModel = ViewModelSource.Create<LicenseViewModel>();
            if (!((EsmLicense)LicenseManager.Validate(typeof(LicenseViewModel), licenseViewModel)).IsTrial())
                return true;
            // The licence window must not count as the main window, whose closing ends the program.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var licenseWindow = new LicenseWindow { DataContext = licenseViewModel };
            licenseWindow.ShowDialog();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            return !licenseWindow.CloseApp;
        }

        private void ReadArguments(string[] args)
        {
            int test = Array.IndexOf(args, "-test");
            if (test >= 0 && test + 1 < args.Length)
            {
                IsTestMode = true;
                TestPrintOutputProject = args[test + 1];
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            DbSessionProvider.Instance.Dispose();
            base.OnExit(e);
        }
    }
}
