using System.ComponentModel;
using System.Windows;
using BrilaRix.CommonUtils;
using BrilaRix.Model.EventBus;
using BrilaRix.ViewModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using TinyIoC;
using TinyMessenger;

namespace BrilaRix
{
    /// <summary>
    /// The program's only window. Its title shows the open project and the admin mode from
    /// AppManager, and follows each ChangeTitleMessage. Its view model is MainViewModel, which
    /// MainView shows; closing asks the label editor first (CloseApplication message).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = ViewModelSource.Create<MainViewModel>();
            UpdateTitle();
            TinyIoCContainer.Current.Resolve<ITinyMessengerHub>()
                .Subscribe<ChangeTitleMessage>(message => Dispatcher.Invoke(UpdateTitle));
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            Messenger.Default.Send(new NotificationMessage<CancelEventArgs> { Message = NotificationMessage<CancelEventArgs>.CLOSE_APP, Body = e });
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
