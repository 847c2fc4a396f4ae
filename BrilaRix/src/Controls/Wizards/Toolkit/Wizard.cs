/*
 * The control template is built in code in the constructor, and each button binds to one of four
 * commands whose can-execute checks read the current page's flags. Next and Back share a private
 * history stack: Next pushes the page it leaves, and Back pops that stack before looking at
 * PreviousPage or the item order. OnItemsChanged keeps CurrentPage pointing at an item. The
 * navigation methods are public, so they can also be called outside the commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BrilaRix.Infrastructure;
using Xceed.Wpf.Toolkit.Core;
using Captions = BrilaRix.Resources.Localization.Controls.Resources;

namespace BrilaRix.Controls.Wizards.Toolkit
{
    /// <summary>
    /// Handler type of the Next and Previous events; a handler that sets e.Cancel stops the move
    /// before anything changes.
    /// </summary>
    public delegate void CancelRoutedEventHandler(object sender, CancelRoutedEventArgs e);

    /// <summary>
    /// A wizard: its items are WizardPages, of which the current one is shown (CurrentPage, the
    /// first page at start) above the Back, Next, Finish and Cancel buttons. Next and Previous announce the move with a cancellable routed event and then show
    /// the page's NextPage (else the following page) or the page shown before (else the page's
    /// PreviousPage, else the preceding page); Finish and Cancel raise their events and then close
    /// the window that holds the wizard, since the dialogs that show a wizard have no buttons.
    /// </summary>
    public class Wizard : ItemsControl
    {
        /// <summary>
        /// Has no change callback, so setting CurrentPage directly only swaps the presented page
        /// and pushes nothing onto the history.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof(WizardPage), typeof(Wizard));

        /// <summary>
        /// Bubbling, so a handler on any ancestor, such as the hosting window, receives it while
        /// CurrentPage is still the page being left.
        /// </summary>
        public static readonly RoutedEvent NextEvent =
            EventManager.RegisterRoutedEvent("Next", RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent PreviousEvent =
            EventManager.RegisterRoutedEvent("Previous", RoutingStrategy.Bubble, typeof(CancelRoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent FinishEvent =
            EventManager.RegisterRoutedEvent("Finish", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        public static readonly RoutedEvent CancelEvent =
            EventManager.RegisterRoutedEvent("Cancel", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Wizard));

        /// <summary>
        /// Pages left by Next, most recent on top. Only GoToNextPage pushes and only
        /// GoToPreviousPage pops; nothing else clears it.
        /// </summary>
        private readonly Stack<WizardPage> _shownBefore = new Stack<WizardPage>();

        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand FinishCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Shows only the current page, above a row of Back, Next, Finish and Cancel buttons.
        /// </summary>
        public Wizard()
        {
            // Mirrors the guard at the top of GoToNextPage but does not check that a following
            // page exists; on the last page without a NextPage the command stays enabled, and
            // GoToNextPage returns without moving.
            NextCommand = new RelayCommand(GoToNextPage, () => CurrentPage != null && CurrentPage.CanSelectNextPage);
            // Counts history or an explicit PreviousPage, but not the preceding item that
            // GoToPreviousPage falls back to, so on a page reached by setting CurrentPage directly
            // with neither, Back is disabled even when items precede it.
            BackCommand = new RelayCommand(GoToPreviousPage, () => CurrentPage != null && CurrentPage.CanSelectPreviousPage && (_shownBefore.Count > 0 || CurrentPage.PreviousPage != null));
            FinishCommand = new RelayCommand(FinishWizard, () => CurrentPage != null && CurrentPage.CanFinish);
            // No can-execute check, so Cancel is available even when there is no page.
            CancelCommand = new RelayCommand(CancelWizard);

            // The buttons are added to the DockPanel before the page, so the panel's default
            // last-child fill gives the page all remaining space.
            var buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.AppendChild(Button(Captions.Back, nameof(BackCommand)));
            buttons.AppendChild(Button(Captions.Next, nameof(NextCommand)));
            buttons.AppendChild(Button(Captions.Finish, nameof(FinishCommand)));
            buttons.AppendChild(Button(Captions.Cancel, nameof(CancelCommand)));

            var page = new FrameworkElementFactory(typeof(ContentPresenter));
            page.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(CurrentPage)) { RelativeSource = RelativeSource.TemplatedParent });

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(buttons);
            root.AppendChild(page);
            // Set as a local value, which takes precedence over a Template setter in a Style.
            Template = new ControlTemplate(typeof(Wizard)) { VisualTree = root };
        }

        /// <summary>
        /// The caption string is read from the resources once, when the template is built. The
        /// command is bound by property name through TemplatedParent, and nameof at the call sites
        /// keeps those names in step with the properties.
        /// </summary>
        private static FrameworkElementFactory Button(string caption, string command)
        {
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, caption);
            button.SetValue(MarginProperty, new Thickness(4));
            button.SetValue(MinWidthProperty, 75.0);
            button.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(command) { RelativeSource = RelativeSource.TemplatedParent });
            return button;
        }

        public WizardPage CurrentPage
        {
            get { return (WizardPage)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        public event CancelRoutedEventHandler Next
        {
            add { AddHandler(NextEvent, value); }
            remove { RemoveHandler(NextEvent, value); }
        }

        public event CancelRoutedEventHandler Previous
        {
            add { AddHandler(PreviousEvent, value); }
            remove { RemoveHandler(PreviousEvent, value); }
        }

        public event RoutedEventHandler Finish
        {
            add { AddHandler(FinishEvent, value); }
            remove { RemoveHandler(FinishEvent, value); }
        }

        public event RoutedEventHandler Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        /// <summary>
        /// Builds a new list on each access and skips items that are not WizardPages; the
        /// navigation methods take one copy so the index and count come from the same list.
        /// </summary>
        private IList<WizardPage> Pages => Items.OfType<WizardPage>().ToList();

        public WizardPage GetWizardPageByName(string name)
        {
            // Compares FrameworkElement.Name; gives the first match, or null if none matches.
            return Pages.FirstOrDefault(page => page.Name == name);
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Keeps the shown page an item. Example: with items A, B, C and B shown, removing B
            // shows A, not C; adding the first pages to an empty wizard shows the first one.
            if (CurrentPage == null || !Items.Contains(CurrentPage))
                CurrentPage = Pages.FirstOrDefault();
        }

        public void GoToNextPage()
        {
            WizardPage current = CurrentPage;
            if (current == null || !current.CanSelectNextPage)
                return;
            var args = new CancelRoutedEventArgs(NextEvent, this);
            RaiseEvent(args);
            if (args.Cancel)
                return;

            // An explicit NextPage outranks the item order. Example: with pages A, B, C and
            // A.NextPage set to C, Next from A shows C and pushes A, so Back from C returns to A,
            // not B.
            WizardPage next = current.NextPage;
            if (next == null)
            {
                IList<WizardPage> pages = Pages;
                int index = pages.IndexOf(current);
                // Index -1 (current not among the items) or the last index gives no target; the
                // Next event has then already been raised without a move.
                next = index >= 0 && index + 1 < pages.Count ? pages[index + 1] : null;
            }
            if (next == null)
                return;
            // Pushed only once a target exists, so the stack holds moves that actually happened.
            _shownBefore.Push(current);
            CurrentPage = next;
        }

        /// <summary>
        /// Next, as the Next button does (the page code calls it on a double-click).
        /// </summary>
        public void ExecuteSelectNextPage(object sender, ExecutedRoutedEventArgs e)
        {
            // Ignores both arguments; the signature matches ExecutedRoutedEventHandler so it can
            // be wired to a command binding.
            GoToNextPage();
        }

        public void GoToPreviousPage()
        {
            WizardPage current = CurrentPage;
            if (current == null || !current.CanSelectPreviousPage)
                return;
            var args = new CancelRoutedEventArgs(PreviousEvent, this);
            RaiseEvent(args);
            if (args.Cancel)
                return;

            // History outranks PreviousPage, which is used only when nothing has been pushed.
            WizardPage previous = _shownBefore.Count > 0 ? _shownBefore.Pop() : current.PreviousPage;
            if (previous == null)
            {
                IList<WizardPage> pages = Pages;
                int index = pages.IndexOf(current);
                // The first page, or a page not among the items, has no preceding page, so nothing
                // moves.
                previous = index > 0 ? pages[index - 1] : null;
            }
            if (previous != null)
                CurrentPage = previous;
        }

        public void FinishWizard()
        {
            // Handlers cannot stop the close, since these arguments have no Cancel. CanFinish is
            // not tested here, so a direct call finishes from any page.
            RaiseEvent(new RoutedEventArgs(FinishEvent, this));
            // A wizard outside a window only raises the event.
            Window.GetWindow(this)?.Close();
        }

        public void CancelWizard()
        {
            RaiseEvent(new RoutedEventArgs(CancelEvent, this));
            // As in FinishWizard, Cancel handlers run before the window closes and cannot keep it
            // open.
            Window.GetWindow(this)?.Close();
        }
    }
}
