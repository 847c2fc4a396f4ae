// Stand-in for the base of the DevExpress MVVM services declared in XAML (DevExpress MVVM, not
// served here): a behavior that registers itself, under its x:Name as key, with the view model
// that is the DataContext of the element it is attached to, and follows DataContext changes.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Mvvm.UI
{
    [RuntimeNameProperty("Name")]
    public abstract class ServiceBase : Behavior<FrameworkElement>
    {
        private string _name;
        private WeakReference _registeredWith;

        /// <summary>The key view models find the service by (x:Name in XAML).</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (AssociatedObject != null)
                    Register(AssociatedObject.DataContext);
            }
        }

        /// <summary>The view model of the view the service is declared on.</summary>
        protected object HostViewModel => AssociatedObject?.DataContext;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            Register(AssociatedObject.DataContext);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            Unregister();
            base.OnDetaching();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Register(e.NewValue);
        }

        private void Register(object viewModel)
        {
            Unregister();
            if (viewModel == null)
                return;
            ServiceContainer.For(viewModel).RegisterService(Name, this);
            _registeredWith = new WeakReference(viewModel);
        }

        private void Unregister()
        {
            object previous = _registeredWith?.Target;
            if (previous != null)
                ServiceContainer.For(previous).UnregisterService(this);
            _registeredWith = null;
        }

        /// <summary>The window of the element the service is attached to, else the program's active window.</summary>
        protected Window GetOwnerWindow()
        {
            Window window = AssociatedObject != null ? Window.GetWindow(AssociatedObject) : null;
            return window ?? ActiveWindow();
        }

        internal static Window ActiveWindow()
        {
            Application application = Application.Current;
            if (application == null || !application.Dispatcher.CheckAccess())
                return null;
            return application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
        }

        /// <summary>Runs the call on the thread of the element the service is attached to.</summary>
        protected T OnUiThread<T>(Func<T> call)
        {
            var dispatcher = AssociatedObject?.Dispatcher ?? Application.Current?.Dispatcher;
            return dispatcher == null || dispatcher.CheckAccess() ? call() : dispatcher.Invoke(call);
        }
    }
}
