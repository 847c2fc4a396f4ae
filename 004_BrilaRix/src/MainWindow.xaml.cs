using System.Windows;
using BrilaRix.Model.EventBus;
using TinyIoC;
using TinyMessenger;

namespace BrilaRix
{
    /// <summary>
    /// The program's only window. Its title shows the open project and the admin mode from
    /// AppManager, and follows each ChangeTitleMessage.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            UpdateTitle();
            TinyIoCContainer.Current.Resolve<ITinyMessengerHub>()
                .Subscribe<ChangeTitleMessage>(message => Dispatcher.Invoke(UpdateTitle));
        }

        private void UpdateTitle()
        {
            string title = "BrilaRix";
            AppManager app = AppManager.Instance;
            if (!string.IsNullOrEmpty(app.ProjectName))
                title += " - " + app.ProjectName;
            if (app.AdminMode)
                title += " [" + BrilaRix.Resources.Localization.Controls.Resources.Administration + "]";
            Title = title;
        }
    }
}
