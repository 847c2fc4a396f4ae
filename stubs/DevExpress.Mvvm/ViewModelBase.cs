// Stand-in for DevExpress.Mvvm.BindableBase and ViewModelBase (DevExpress MVVM, not served here):
// the base classes a view model derives from, with the change notification event and the
// protected method that raises it.
using System.ComponentModel;

namespace DevExpress.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged; an empty name tells listeners that every property changed.</summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Services declared on the view that shows this view model are found through
    /// <see cref="DevExpress.Mvvm.POCO.POCOViewModelExtensions.GetService{TService}(object, ServiceSearchMode)"/>,
    /// as for POCO view models (see <see cref="ServiceContainer"/>).
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
    }
}
