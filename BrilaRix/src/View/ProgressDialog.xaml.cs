/*
 * Keeps the hosting window open until the view model asks it to close: the view model receives
 * Close as its close handle, window closing is cancelled while the flag is unset, and the cancel
 * button only raises a shared print-cancel flag.
 */
using BrilaRix.PrintDoc.Embosser.Embosser20.Service;
using BrilaRix.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.View
{
    public partial class ProgressDialog : UserControl
    {
        /// <summary>
        /// Set by Close, which may run off the UI thread, and read on the UI thread when the window
        /// closes.
        /// </summary>
        protected volatile bool Closing = false;

        public ProgressDialog()
        {
            DataContextChanged += OnDataContextChanged;
            IsVisibleChanged += OnIsVisibleChanged;

            InitializeComponent();
        }

        protected void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs propertyChanged)
        {
            // The window can only be found once the control sits in a visual tree, so the lookup
            // waits for a visibility change.
            Window myWindow = Window.GetWindow(this);

            if (myWindow != null)
            {
                myWindow.Closing += OnWindowClosing;
            }
        }

        protected void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs propertyChanged)
        {
            ((ProgressDialogViewModel)DataContext).CloseHandle = this.Close;
        }

        protected void Close()
        {
            // Set before closing so OnWindowClosing lets this close through.
            Closing = true;

            // Invoke runs the close on the UI thread, since callers may be on a background thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Window window = Window.GetWindow(this);
                window?.Close();
            }));
        }

        protected void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Any close not started by Close, such as the user's, is refused.
            e.Cancel = !Closing;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // The dialog stays open here; it closes only when the view model calls its close
            // handle.
            EmbosserState.Instance.PrintCanceled = true;
        }
    }
}
