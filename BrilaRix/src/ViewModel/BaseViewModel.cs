using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Base of the page view models (main, landing page, label editor, settings, smart import,
    /// about, user guide). Unlike AbstractViewModel it gives its message-box service to other
    /// classes too, e.g. to UpdateFormatsManager while it updates the formats for the page.
    /// </summary>
    public abstract class BaseViewModel : AbstractViewModel
    {
        public new IMessageBoxService MessageBoxService
        {
            get { return this.GetService<IMessageBoxService>(); }
        }
    }
}
