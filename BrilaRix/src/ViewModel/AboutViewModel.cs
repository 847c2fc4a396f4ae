using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.CommonUtils;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Runtime;
using BrilaRix.Runtime.Security;

namespace BrilaRix.ViewModel {
    using Resources = BrilaRix.Resources.Localization.Controls.Resources;

    [POCOViewModel]
    public class AboutViewModel : BaseViewModel {

        public virtual string AppVersion { get; set; }
        public virtual string DatabaseVersion { get; set; }
        public virtual string Copyright { get; set; }
        public virtual string IdAutomationVersion { get; set; }
        public virtual string IdAutomationCopyright { get; set; }
        public virtual string DevExpressVersion { get; set; }
        public virtual string DevExpressCopyright { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual string DalnetoWebSite { get; set; }

        public AboutViewModel() {
            var datetime = DateTime.Now;
            // The version is read from the file of the executing assembly, which is the one that
            // holds this class.
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            var idAutomationVersion = "2012.1.0.0";
            var idAutomationCopyrightYear = "2003 - 2012";
            var devExpressVersion = "ver. 23.2.3";
            var devExpressYear = "2000 - 2023";

            AppVersion = string.Format(Resources.AppVersion, Resources.AppName, fileVersionInfo.FileVersion);
            DatabaseVersion = string.Format(Resources.DatabaseVersion, Resources.AppName, DataBaseMigrationUtils.Insance().GetDbVersion().Version);
            // The range always ends with the current four-digit year, formatted with the invariant
            // culture so the digits don't depend on the user's locale.
            Copyright = string.Format(Resources.Corp, "2003-" + datetime.ToString("yyyy", CultureInfo.InvariantCulture));
            IdAutomationVersion = string.Format(Resources.IdAutomationVersion, idAutomationVersion);
            IdAutomationCopyright = string.Format(Resources.IdAutomationCopyright, idAutomationCopyrightYear);
            DevExpressVersion = string.Format(Resources.DevExpressVersion, devExpressVersion);
            DevExpressCopyright = string.Format(Resources.DevExpressCopyright, devExpressYear);

            // LicenseManager.Validate throws a LicenseException when no valid license can be
            // granted, so the constructor fails in that case. A trial license leaves SerialNumber
            // null.
            var license = (EsmLicense)LicenseManager.Validate(typeof(LabelEditorViewModel), this);
            if (license != null && !license.IsTrial()) {
                SerialNumber = Resources.SerialNumber + ":" +
                               RegistryManager.Instance.GetValue(RegistryManager.SERIAL_NUMBER);
            }

            DalnetoWebSite = Resources.DalnetoWebSite;
        }

    }
}
