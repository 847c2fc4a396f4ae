// Stand-in for DevExpress.Mvvm's service interfaces and their extension methods (DevExpress MVVM,
// not served here): dialog, message box, navigation, current window and document manager
// services, and the interfaces a view model implements to receive a navigation parameter.
// The WPF implementations are in UI/ (DialogService, MessageBoxService, FrameNavigationService,
// CurrentWindowService, WindowedDocumentUIService).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DevExpress.Mvvm
{
    /// <summary>Where GetService looks first: the view model's own services or its parents'.</summary>
    public enum ServiceSearchMode
    {
        PreferLocal,
        LocalOnly,
        PreferParents,
    }

    public interface ISupportParameter
    {
        object Parameter { get; set; }
    }

    public interface ISupportNavigation
    {
        void OnNavigatedTo();
        void OnNavigatedFrom();
    }

    // ---- dialogs ------------------------------------------------------------------------------

    public interface IDialogService
    {
        /// <summary>
        /// Shows the view named by <paramref name="documentType"/> (or found from the view model)
        /// modally with <paramref name="viewModel"/> as its DataContext and one button per command.
        /// Returns the command whose button closed the dialog; when the window is closed otherwise,
        /// the cancel command if there is one, else null.
        /// </summary>
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel);
    }

    public static class DialogServiceExtensions
    {
        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, object viewModel)
        {
            return Checked(service).ShowDialog(dialogCommands, title, null, viewModel, null, null);
        }

        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel)
        {
            return Checked(service).ShowDialog(dialogCommands, title, documentType, viewModel, null, null);
        }

        private static IDialogService Checked(IDialogService service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service), "No dialog service was found for this view model: declare it on the view that shows the view model, under the key the view model names.");
            return service;
        }
    }

    // ---- message boxes ------------------------------------------------------------------------

    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo,
    }

    public enum MessageIcon
    {
        None,
        Error,
        Question,
        Warning,
        Information,
    }

    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
    }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult);
    }

    public static class MessageBoxServiceExtensions
    {
        /// <summary>An information message with an OK button and no caption.</summary>
        public static void ShowMessage(this IMessageBoxService service, string messageBoxText)
        {
            Checked(service).Show(messageBoxText, string.Empty, MessageButton.OK, MessageIcon.None, MessageResult.None);
        }

        internal static IMessageBoxService Checked(IMessageBoxService service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service), "No message box service was found for this view model.");
            return service;
        }
    }

    /// <summary>The same calls in the terms of System.Windows.MessageBox.</summary>
    public static class MessageBoxServicePlatformExtensions
    {
        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText)
        {
            return Show(service, messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(service, messageBoxText, caption, button, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            MessageResult result = MessageBoxServiceExtensions.Checked(service)
                .Show(messageBoxText, caption, ToMessageButton(button), ToMessageIcon(icon), MessageResult.None);
            return ToMessageBoxResult(result);
        }

        internal static MessageButton ToMessageButton(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OKCancel: return MessageButton.OKCancel;
                case MessageBoxButton.YesNoCancel: return MessageButton.YesNoCancel;
                case MessageBoxButton.YesNo: return MessageButton.YesNo;
                default: return MessageButton.OK;
            }
        }

        /// <summary>Hand and Stop are Error; Exclamation is Warning; Asterisk is Information.</summary>
        internal static MessageIcon ToMessageIcon(MessageBoxImage icon)
        {
            switch (icon)
            {
                case MessageBoxImage.Error: return MessageIcon.Error; // also Hand and Stop
                case MessageBoxImage.Question: return MessageIcon.Question;
                case MessageBoxImage.Warning: return MessageIcon.Warning; // also Exclamation
                case MessageBoxImage.Information: return MessageIcon.Information; // also Asterisk
                default: return MessageIcon.None;
            }
        }

        internal static MessageBoxResult ToMessageBoxResult(MessageResult result)
        {
            switch (result)
            {
                case MessageResult.OK: return MessageBoxResult.OK;
                case MessageResult.Cancel: return MessageBoxResult.Cancel;
                case MessageResult.Yes: return MessageBoxResult.Yes;
                case MessageResult.No: return MessageBoxResult.No;
                default: return MessageBoxResult.None;
            }
        }

        internal static MessageBoxButton ToMessageBoxButton(MessageButton button)
        {
            switch (button)
            {
                case MessageButton.OKCancel: return MessageBoxButton.OKCancel;
                case MessageButton.YesNoCancel: return MessageBoxButton.YesNoCancel;
                case MessageButton.YesNo: return MessageBoxButton.YesNo;
                default: return MessageBoxButton.OK;
            }
        }

        internal static MessageBoxImage ToMessageBoxImage(MessageIcon icon)
        {
            switch (icon)
            {
                case MessageIcon.Error: return MessageBoxImage.Error;
                case MessageIcon.Question: return MessageBoxImage.Question;
                case MessageIcon.Warning: return MessageBoxImage.Warning;
                case MessageIcon.Information: return MessageBoxImage.Information;
                default: return MessageBoxImage.None;
            }
        }

        internal static MessageResult ToMessageResult(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.OK: return MessageResult.OK;
                case MessageBoxResult.Cancel: return MessageResult.Cancel;
                case MessageBoxResult.Yes: return MessageResult.Yes;
                case MessageBoxResult.No: return MessageResult.No;
                default: return MessageResult.None;
            }
        }
    }

    // ---- navigation ---------------------------------------------------------------------------

    public interface INavigationService
    {
        /// <summary>
        /// Shows the view named <paramref name="viewType"/> in the navigation host. Its view model
        /// is <paramref name="viewModel"/>, or else the one the view makes itself, or else one
        /// created for it by name (XView → XViewModel); it receives the parameter
        /// (ISupportParameter) and is told of the navigation (ISupportNavigation).
        /// </summary>
        void Navigate(string viewType, object viewModel, object parameter, object parentViewModel, bool saveToJournal);
    }

    public static class NavigationServiceExtensions
    {
        public static void Navigate(this INavigationService service, string viewType, object parameter, object parentViewModel)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service), "No navigation service was found for this view model: declare a FrameNavigationService on a view that shows it or one of its parents.");
            service.Navigate(viewType, null, parameter, parentViewModel, true);
        }
    }

    // ---- current window -----------------------------------------------------------------------

    public interface ICurrentWindowService
    {
        /// <summary>Closes the window that shows the view model.</summary>
        void Close();
    }

    // ---- documents ----------------------------------------------------------------------------

    public interface IDocument
    {
        object Id { get; set; }
        object Title { get; set; }
        /// <summary>The view shown by the document.</summary>
        object Content { get; }
        void Show();
        void Close(bool forceClose = true);
    }

    public interface IDocumentManagerService
    {
        IDocument CreateDocument(string documentType, object viewModel, object parameter, object parentViewModel);
        /// <summary>The documents created and not yet closed.</summary>
        IEnumerable<IDocument> Documents { get; }
    }

    public static class DocumentManagerServiceExtensions
    {
        public static IDocument CreateDocument(this IDocumentManagerService service, object viewModel)
        {
            return Checked(service).CreateDocument(null, viewModel, null, null);
        }

        public static IDocument CreateDocument(this IDocumentManagerService service, string documentType, object viewModel)
        {
            return Checked(service).CreateDocument(documentType, viewModel, null, null);
        }

        /// <summary>The open document whose view shows <paramref name="viewModel"/>, or null.</summary>
        public static IDocument FindDocument(this IDocumentManagerService service, object viewModel)
        {
            return Checked(service).Documents.FirstOrDefault(d => ReferenceEquals((d.Content as FrameworkElement)?.DataContext, viewModel));
        }

        private static IDocumentManagerService Checked(IDocumentManagerService service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service), "No document manager service was found for this view model.");
            return service;
        }
    }
}
