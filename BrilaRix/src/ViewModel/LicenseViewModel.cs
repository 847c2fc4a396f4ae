/*
 * Backs the license window. On creation it validates through LicenseManager with the provider
 * named by the attribute, and for an EsmLicense fills DaysLeft with the formatted count of trial
 * days. ValidateKeyCommand validates again: it reports an invalid serial number while the license
 * is still a trial, or confirms activation and closes the window with CloseApp cleared.
 * UseTrialCommand closes the window the same way without any check.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.Runtime.Security;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using Messages = BrilaRix.Resources.Localization.Messages.Resources;

using DevExpress.Mvvm;
using BrilaRix.View;

namespace BrilaRix.ViewModel
{
    using Controls = BrilaRix.Resources.Localization.Controls.Resources;
    [POCOViewModel]
    [LicenseProvider(typeof(EsmLicenseProvider))]
    public class LicenseViewModel : AbstractViewModel
    {
        public string LicenseKey { get; set; }

        public string DaysLeft { get; set; }

        public string ErrorMessage { get; set; }

        public LicenseViewModel()
        {
            // LicenseManager.Validate throws LicenseException when the provider grants no license;
            // a license of another type leaves DaysLeft null.
            EsmLicense esmLicense = LicenseManager.Validate(typeof(LicenseViewModel), this) as EsmLicense;
            if (esmLicense != null)
            {
                DaysLeft = string.Format(Controls.TrialDays, esmLicense.DaysLeft());
            }
        }

        private DelegateCommand<LicenseWindow> validateKey;

        public ICommand ValidateKeyCommand
        {
            // The command is created on first read and reused afterwards.
            get { return this.validateKey ?? (this.validateKey = new DelegateCommand<LicenseWindow>(this.ValidateKey)); }
        }

        public void ValidateKey(LicenseWindow view)
        {
            EsmLicense esmLicense = LicenseManager.Validate(typeof(LicenseViewModel), this) as EsmLicense;
            // Only a trial license is rejected; a result that is not an EsmLicense comes back as
            // null and counts as success.
            if (esmLicense != null && esmLicense.IsTrial())
            {
                MessageBox.Show(Messages.InvalidSerialNumber);
                return;
            }

            if (MessageBox.Show(Messages.SuccessfullyActivated) == MessageBoxResult.OK)
            {
                view.Close();
                view.CloseApp = false;
            }
        }

        private DelegateCommand<LicenseWindow> useTrial;

        public ICommand UseTrialCommand
        {
            get { return this.useTrial ?? (this.useTrial = new DelegateCommand<LicenseWindow>(this.UseTrial)); }
        }

        public void UseTrial(LicenseWindow view)
        {
            view.Close();
            view.CloseApp = false;
        }
    }
}
