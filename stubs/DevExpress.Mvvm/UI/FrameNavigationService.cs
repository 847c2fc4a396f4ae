// Stand-in for the DevExpress navigation service (DevExpress MVVM, not served here;
// dxmvvm:FrameNavigationService in XAML). Navigate creates the view class named by the view type,
// found as the dialog service finds views, and shows it in the Frame (any ContentControl, a WPF
// Frame included), or in the element the service is declared on when that is a ContentControl.
// The view's view model is the one passed, else the one the view makes, else XViewModel for an
// XView; it gets the parameter (ISupportParameter), the parent view model, and OnNavigatedTo, after
// the previous view model's OnNavigatedFrom (ISupportNavigation).
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Mvvm.UI
{
    public class FrameNavigationService : ServiceBase, INavigationService
    {
        public static readonly DependencyProperty FrameProperty = DependencyProperty.Register(
            nameof(Frame), typeof(ContentControl), typeof(FrameNavigationService), new PropertyMetadata(null));

        /// <summary>Where the views are shown.</summary>
        public ContentControl Frame
        {
            get { return (ContentControl)GetValue(FrameProperty); }
            set { SetValue(FrameProperty, value); }
        }

        public void Navigate(string viewType, object viewModel, object parameter, object parentViewModel, bool saveToJournal)
        {
            if (string.IsNullOrEmpty(viewType))
                throw new ArgumentException("The name of the view to navigate to is missing.", nameof(viewType));
            OnUiThread(() =>
            {
                ContentControl host = Frame ?? AssociatedObject as ContentControl;
                if (host == null)
                    throw new InvalidOperationException("FrameNavigationService needs a Frame, or must be declared on a ContentControl.");

                FrameworkElement view = ViewLocator.CreateView(null, viewType, viewModel, Name, AssociatedObject);
                if (viewModel == null && view.ReadLocalValue(FrameworkElement.DataContextProperty) == DependencyProperty.UnsetValue)
                    viewModel = ViewLocator.CreateViewModelFor(view.GetType());
                object newViewModel = ViewLocator.InitializeView(view, viewModel, parameter, parentViewModel, HostViewModel);

                (OwnViewModel(host.Content as FrameworkElement, host) as ISupportNavigation)?.OnNavigatedFrom();
                if (host is System.Windows.Controls.Frame frame && saveToJournal)
                    frame.Navigate(view);
                else
                    host.Content = view;
                (newViewModel as ISupportNavigation)?.OnNavigatedTo();
                return view;
            });
        }

        /// <summary>The view model the shown view has of its own (not the one it inherits from the host).</summary>
        private static object OwnViewModel(FrameworkElement view, FrameworkElement host)
        {
            if (view == null || ReferenceEquals(view.DataContext, host.DataContext))
                return null;
            return view.DataContext;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new FrameNavigationService();
        }
    }
}
