/*
 * Bindable state for the splash window. Progress and StatusMessage each raise PropertyChanged with
 * their own name on every set, even when the value does not change.
 */
using System.ComponentModel;

namespace CADConnect
{
    public class SplashViewModel : INotifyPropertyChanged
    {
        private int _progress;
        private string _statusMessage;

        public int Progress
        {
            get => _progress;
            set { _progress = value; OnPropertyChanged(nameof(Progress)); }
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set { _statusMessage = value; OnPropertyChanged(nameof(StatusMessage)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
