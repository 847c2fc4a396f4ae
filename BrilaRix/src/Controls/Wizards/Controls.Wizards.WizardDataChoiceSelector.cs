/*
 * Shows the selected wizard's image and a "market / application" caption whenever the Wizard
 * property is set to a non-null value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace BrilaRix.Controls.Wizards
{
    /// <summary>
    /// Interaction logic for WizardDataChoiceSelector.xaml
    /// </summary>
    public partial class WizardDataChoiceSelector : UserControl
    {

        public static readonly DependencyProperty WizardProperty =
            DependencyProperty.Register("Wizard", typeof(Model.Wizard.Wizard), typeof(WizardDataChoiceSelector));

        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(string), typeof(WizardDataChoiceSelector));


        public WizardDataChoiceSelector()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name.Equals("Wizard"))
            {
                InitControl((Model.Wizard.Wizard)e.NewValue);
            }

            base.OnPropertyChanged(e);
        }

        private void InitControl(Model.Wizard.Wizard wizard)
        {
            if (wizard == null)
            {
                return;
            }

            // The image name is escaped as one URI data segment, so "a b.png" becomes "a%20b.png".
            // A slash would also be escaped, which means only files directly in the folder can be
            // addressed.
            string escapedUri = Uri.EscapeDataString(wizard.Image);

            // The image must be compiled as a resource of the BrilaRix assembly under
            // Resources/Images/Wizards.
            WizardImage.Source = new BitmapImage(new Uri("pack://application:,,,/BrilaRix;component/Resources/Images/Wizards/" + escapedUri, UriKind.Absolute));

            // With a Market of "M" and an Application of "A", the caption reads "M / A".
            Title.Content = wizard.Market + " / " + wizard.Application;
        }
    }
}
