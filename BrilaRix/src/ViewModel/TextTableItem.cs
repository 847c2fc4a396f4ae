/*
 * One bindable text-table row: a legend with prefix and suffix images and a copy count. Each
 * setter ignores a value equal to the current one and otherwise stores it and raises
 * PropertyChanged with the property's name, which CallerMemberName supplies.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrilaRix.ViewModel
{
    public class TextTableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public string PrefixImage
        {
            get { return _prefixImage; }
            set
            {
                // Ordinal comparison; two nulls count as equal, so setting null over null raises
                // nothing.
                if (string.Equals(_prefixImage, value))
                {
                    return;
                }

                _prefixImage = value;
                OnPropertyChanged();
            }
        }

        public string Legend
        {
            get { return _legend; }
            set
            {
                if (string.Equals(_legend, value))
                {
                    return;
                }

                _legend = value;
                OnPropertyChanged();
            }
        }

        public string SuffixImage
        {
            get { return _suffixImage; }
            set
            {
                if (string.Equals(_suffixImage, value))
                {
                    return;
                }

                _suffixImage = value;
                OnPropertyChanged();
            }
        }

        public int Copies
        {
            get { return _copies; }
            set
            {
                if (_copies == value)
                {
                    return;
                }

                _copies = value;
                OnPropertyChanged();
            }
        }

        private string _prefixImage;
        private string _legend;
        private string _suffixImage;
        private int _copies;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copied to a local first so a subscriber removed between the null check and the call
            // cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
