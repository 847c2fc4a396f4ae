using System.ComponentModel;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The options of the print-alignment dialog; a change rebuilds the alignment document.
    /// </summary>
    public class AlignOptions : INotifyPropertyChanged
    {
        private AlignMode _alignMode = AlignMode.OnePage;

        public AlignMode AlignMode
        {
            get { return _alignMode; }
            set
            {
                if (_alignMode == value)
                    return;
                _alignMode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AlignMode)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
