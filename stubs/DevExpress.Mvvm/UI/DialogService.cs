// Stand-in for the DevExpress dialog service (DevExpress MVVM, not served here; dx:DialogService
// in XAML). ShowDialog finds the view (see ViewLocator), gives it the view model as DataContext and
// shows it modally in a WPF window owned by the window of the view the service is declared on,
// with one button per UICommand. A button runs its UICommand's Command with a CancelEventArgs and,
// unless that cancels, closes the dialog; ShowDialog returns that UICommand. Escape and closing the
// window act as the IsCancel command (null when there is none); ICurrentWindowService.Close() from
// the dialog's view model closes it with null.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Mvvm.UI
{
    public class DialogService : ServiceBase, IDialogService
    {
        /// <summary>The view to show; when not set, the view is found by name.</summary>
        public DataTemplate ViewTemplate { get; set; }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
        {
            return OnUiThread(() =>
            {
                FrameworkElement view = ViewLocator.CreateView(ViewTemplate, documentType, viewModel, Name, AssociatedObject);
                object dialogViewModel = ViewLocator.InitializeView(view, viewModel, parameter, parentViewModel, HostViewModel);
                return new DialogWindow(view, title, dialogCommands, GetOwnerWindow(), dialogViewModel).Run();
            });
        }

        protected override Freezable CreateInstanceCore()
        {
            return new DialogService();
        }
    }

    /// <summary>One modal dialog: the window, its buttons and the command that closed it.</summary>
    internal sealed class DialogWindow
    {
        private readonly Window _window;
        private readonly List<UICommand> _commands;
        private readonly object _viewModel;
        private UICommand _result;
        private bool _closingDecided;

        public DialogWindow(FrameworkElement view, string title, IEnumerable<UICommand> commands, Window owner, object viewModel)
        {
            _commands = commands?.Where(c => c != null).ToList() ?? new List<UICommand>();
            _viewModel = viewModel;

            _window = view as Window;
            if (_window == null)
            {
                _window = new Window
                {
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Content = WithButtons(view),
                };
                if (viewModel != null)
                    _window.DataContext = viewModel;
            }
            else if (_commands.Count > 0)
            {
                var content = _window.Content as UIElement;
                _window.Content = null;
                _window.Content = WithButtons(content);
            }
            if (title != null)
                _window.Title = title;
            if (owner != null && !ReferenceEquals(owner, _window) && owner.IsVisible)
                _window.Owner = owner;

            _window.PreviewKeyDown += OnPreviewKeyDown;
            _window.Closing += OnClosing;
        }

        public UICommand Run()
        {
            var currentWindow = new WindowCurrentWindowService(_window, CloseFromViewModel);
            if (_viewModel != null)
                ServiceContainer.For(_viewModel).RegisterService(currentWindow);
            try
            {
                _window.ShowDialog();
            }
            finally
            {
                if (_viewModel != null)
                    ServiceContainer.For(_viewModel).UnregisterService(currentWindow);
            }
            return _result;
        }

        private UIElement WithButtons(UIElement content)
        {
            if (_commands.Count == 0)
                return content;
            var buttons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(8),
            };
            foreach (UICommand command in _commands)
            {
                buttons.Children.Add(new Button
                {
                    Content = command.Caption,
                    IsDefault = command.IsDefault,
                    MinWidth = 75,
                    Margin = new Thickness(4, 0, 0, 0),
                    Padding = new Thickness(8, 2, 8, 2),
                    Command = new DialogButtonCommand(command, Press),
                });
            }
            var panel = new DockPanel { LastChildFill = true };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            if (content != null)
                panel.Children.Add(content);
            return panel;
        }

        /// <summary>Runs the command's Command; closes the dialog with it unless it cancelled.</summary>
        private void Press(UICommand command)
        {
            if (!Execute(command))
                return;
            _result = command;
            _closingDecided = true;
            _window.Close();
        }

        private static bool Execute(UICommand command)
        {
            var args = new CancelEventArgs();
            if (command.Command != null)
            {
                if (!command.Command.CanExecute(args))
                    return false;
                command.Command.Execute(args);
            }
            return !args.Cancel;
        }

        private void CloseFromViewModel()
        {
            _result = null;
            _closingDecided = true;
            _window.Close();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;
            UICommand cancel = _commands.FirstOrDefault(c => c.IsCancel);
            if (cancel == null)
                return;
            e.Handled = true;
            Press(cancel);
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (_closingDecided)
                return;
            UICommand cancel = _commands.FirstOrDefault(c => c.IsCancel);
            if (cancel != null && !Execute(cancel))
            {
                e.Cancel = true;
                return;
            }
            _result = cancel;
            _closingDecided = true;
        }
    }

    /// <summary>The command of a dialog button: enabled as the UICommand's Command says.</summary>
    internal sealed class DialogButtonCommand : ICommand
    {
        private readonly UICommand _command;
        private readonly Action<UICommand> _press;

        public DialogButtonCommand(UICommand command, Action<UICommand> press)
        {
            _command = command;
            _press = press;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_command.Command != null)
                    _command.Command.CanExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (_command.Command != null)
                    _command.Command.CanExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _command.Command == null || _command.Command.CanExecute(null);
        }

        public void Execute(object parameter)
        {
            _press(_command);
        }
    }

    /// <summary>Closes one given window.</summary>
    internal sealed class WindowCurrentWindowService : ICurrentWindowService
    {
        private readonly Window _window;
        private readonly Action _close;

        public WindowCurrentWindowService(Window window, Action close = null)
        {
            _window = window;
            _close = close;
        }

        public void Close()
        {
            if (!_window.Dispatcher.CheckAccess())
            {
                _window.Dispatcher.Invoke(Close);
                return;
            }
            if (_close != null)
                _close();
            else
                _window.Close();
        }
    }
}
