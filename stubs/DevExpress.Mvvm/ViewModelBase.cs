// Stand-in for DevExpress.Mvvm.BindableBase and ViewModelBase (DevExpress MVVM): the base classes
// a view model derives from, with the change notification event.
using System.ComponentModel;

namespace DevExpress.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public abstract class ViewModelBase : BindableBase
    {
    }
}
