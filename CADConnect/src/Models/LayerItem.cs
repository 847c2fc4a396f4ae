using System.ComponentModel;

namespace CADConnect.Models
{
    /// <summary>
    /// One entry of the layer checklist; the view model listens to IsChecked changes.
    /// </summary>
    public class LayerItem : INotifyPropertyChanged
    {
        private bool _isChecked;

        public string Name { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
