/*
 * Declares the per-page settings the Wizard reads: two page links that override navigation by item
 * order, and three flags tested by the Wizard's command checks, and two of them also by its
 * navigation methods. All are dependency properties, so a page can bind them in XAML, for example
 * CanSelectNextPage to the state of its inputs.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrilaRix.Controls.Wizards.Toolkit
{
    /// <summary>
    /// One page of a Wizard: its content, the page that Next goes to (null: the next page in the
    /// wizard), the page that Back goes to (null: the page shown before), and whether Next, Back
    /// and Finish may be used on it.
    /// </summary>
    public class WizardPage : ContentControl
    {
        /// <summary>
        /// Read only by GoToNextPage; Back after such a jump returns through the history stack, not
        /// through this link.
        /// </summary>
        public static readonly DependencyProperty NextPageProperty =
            DependencyProperty.Register("NextPage", typeof(WizardPage), typeof(WizardPage));

        /// <summary>
        /// Used by Back only when the history stack is empty, and it is then also what enables the
        /// Back button.
        /// </summary>
        public static readonly DependencyProperty PreviousPageProperty =
            DependencyProperty.Register("PreviousPage", typeof(WizardPage), typeof(WizardPage));

        /// <summary>
        /// Defaults to true, so every page allows Next unless it turns this off.
        /// </summary>
        public static readonly DependencyProperty CanSelectNextPageProperty =
            DependencyProperty.Register("CanSelectNextPage", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public static readonly DependencyProperty CanSelectPreviousPageProperty =
            DependencyProperty.Register("CanSelectPreviousPage", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false, so Finish stays disabled until a page turns it on; only the Finish
        /// command's check reads it, not FinishWizard.
        /// </summary>
        public static readonly DependencyProperty CanFinishProperty =
            DependencyProperty.Register("CanFinish", typeof(bool), typeof(WizardPage), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to Interior; the Wizard's navigation and commands do not read it.
        /// </summary>
        public static readonly DependencyProperty PageTypeProperty =
            DependencyProperty.Register("PageType", typeof(WizardPageType), typeof(WizardPage), new PropertyMetadata(WizardPageType.Interior));

        public WizardPage NextPage
        {
            get { return (WizardPage)GetValue(NextPageProperty); }
            set { SetValue(NextPageProperty, value); }
        }

        public WizardPage PreviousPage
        {
            get { return (WizardPage)GetValue(PreviousPageProperty); }
            set { SetValue(PreviousPageProperty, value); }
        }

        public bool CanSelectNextPage
        {
            get { return (bool)GetValue(CanSelectNextPageProperty); }
            set { SetValue(CanSelectNextPageProperty, value); }
        }

        public bool CanSelectPreviousPage
        {
            get { return (bool)GetValue(CanSelectPreviousPageProperty); }
            set { SetValue(CanSelectPreviousPageProperty, value); }
        }

        public bool CanFinish
        {
            get { return (bool)GetValue(CanFinishProperty); }
            set { SetValue(CanFinishProperty, value); }
        }

        public WizardPageType PageType
        {
            get { return (WizardPageType)GetValue(PageTypeProperty); }
            set { SetValue(PageTypeProperty, value); }
        }
    }
}
