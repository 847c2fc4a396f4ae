// Stand-in for the DevExpress message box, current window and windowed document services
// (DevExpress MVVM, not served here), and the defaults used when a view declares none.
//  - MessageBoxService shows System.Windows.MessageBox, owned by the window of its view.
//  - CurrentWindowService closes the window of the view it is declared on.
//  - WindowedDocumentUIService (dx:WindowedDocumentUIService in XAML) shows a view, found as the
//    dialog service finds it, in a non-modal window; FindDocument finds it again by view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm.UI
{
    public class MessageBoxService : ServiceBase, IMessageBoxService
    {
        public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult)
        {
            return OnUiThread(() =>
            {
                Window owner = GetOwnerWindow();
                MessageBoxButton buttons = MessageBoxServicePlatformExtensions.ToMessageBoxButton(button);
                MessageBoxImage image = MessageBoxServicePlatformExtensions.ToMessageBoxImage(icon);
                MessageBoxResult preselected = MessageBoxServicePlatformExtensions.ToMessageBoxResult(defaultResult);
                MessageBoxResult result = owner != null
                    ? MessageBox.Show(owner, messageBoxText ?? string.Empty, caption ?? string.Empty, buttons, image, preselected)
                    : MessageBox.Show(messageBoxText ?? string.Empty, caption ?? string.Empty, buttons, image, preselected);
                return MessageBoxServicePlatformExtensions.ToMessageResult(result);
            });
        }

        protected override Freezable CreateInstanceCore()
        {
            return new MessageBoxService();
        }
    }

    /// <summary>
    /// Only Close is offered in this stub. The DevExpress current window service can also activate,
    /// show and hide the window and set its state.
    /// </summary>
    public class CurrentWindowService : ServiceBase, ICurrentWindowService
    {
        public void Close()
        {
            OnUiThread(() =>
            {
                Window window = AssociatedObject != null ? Window.GetWindow(AssociatedObject) : null;
                window?.Close();
                return window;
            });
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CurrentWindowService();
        }
    }

    public class WindowedDocumentUIService : ServiceBase, IDocumentManagerService
    {
        private readonly List<WindowDocument> _documents = new List<WindowDocument>();

        /// <summary>The view to show; when not set, the view is found by name.</summary>
        public DataTemplate ViewTemplate { get; set; }

        public IEnumerable<IDocument> Documents => _documents.ToArray();

        public IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel)
        {
            return OnUiThread(() =>
            {
                FrameworkElement view = ViewLocator.CreateView(ViewTemplate, documentType, viewModel, Name, AssociatedObject);
                object documentViewModel = ViewLocator.InitializeView(view, viewModel, parameter, parentViewModel, HostViewModel);
                Window owner = GetOwnerWindow();
                Window window = view as Window ?? new Window
                {
                    Content = view,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    DataContext = documentViewModel,
                };
                if (owner != null && !ReferenceEquals(owner, window) && owner.IsVisible)
                    window.Owner = owner;

                var document = new WindowDocument(window, view);
                var currentWindow = new WindowCurrentWindowService(window);
                if (documentViewModel != null)
                    ServiceContainer.For(documentViewModel).RegisterService(currentWindow);
                window.Closed += (s, e) =>
                {
                    _documents.Remove(document);
                    if (documentViewModel != null)
                        ServiceContainer.For(documentViewModel).UnregisterService(currentWindow);
                };
                _documents.Add(document);
                return (IDocument)document;
            });
        }

        protected override Freezable CreateInstanceCore()
        {
            return new WindowedDocumentUIService();
        }

        private sealed class WindowDocument : IDocument
        {
            private readonly Window _window;

            public WindowDocument(Window window, FrameworkElement view)
            {
                _window = window;
                Content = view;
            }

            public object Id { get; set; }

            public object Title
            {
                get { return _window.Title; }
                set { _window.Title = value?.ToString() ?? string.Empty; }
            }

            public object Content { get; }

            public void Show()
            {
                Run(() =>
                {
                    if (_window.IsVisible)
                        _window.Activate();
                    else
                        _window.Show();
                });
            }

            /// <summary>Closes the window (the view model is not asked, whatever forceClose says).</summary>
            public void Close(bool forceClose = true)
            {
                Run(_window.Close);
            }

            private void Run(Action action)
            {
                if (_window.Dispatcher.CheckAccess())
                    action();
                else
                    _window.Dispatcher.Invoke(action);
            }
        }
    }

    /// <summary>What GetService gives when no view declared the service.</summary>
    internal static class FallbackServices
    {
        /// <summary>
        /// DevExpress's GetService gives null for a service that no view declared. This stub
        /// instead gives a new MessageBoxService for IMessageBoxService. For ICurrentWindowService
        /// it gives a service bound to the open window that shows the view model, or null when
        /// there is no such window.
        /// </summary>
        public static object Create(Type serviceType, object viewModel)
        {
            if (serviceType == typeof(IMessageBoxService))
                return new MessageBoxService();
            if (serviceType == typeof(ICurrentWindowService))
            {
                Window window = HostWindow(viewModel);
                return window != null ? new WindowCurrentWindowService(window) : null;
            }
            return null;
        }

        /// <summary>The open window whose content shows the view model.</summary>
        private static Window HostWindow(object viewModel)
        {
            Application application = Application.Current;
            if (application == null || !application.Dispatcher.CheckAccess())
                return null;
            return application.Windows.OfType<Window>().FirstOrDefault(w =>
                ReferenceEquals(w.DataContext, viewModel) || ReferenceEquals((w.Content as FrameworkElement)?.DataContext, viewModel));
        }
    }
}
