/*
 * Represents one data entry for label generation: a text Value with optional Prefix and Suffix, a
 * delimiter choice and a Copies count kept as text. ToString joins them as prefix, delimiter,
 * value, delimiter, suffix, and generateDelimeter turns DelimiterIndex into the delimiter
 * characters, falling back to OtherDelimiter for indexes outside -1 to 4. Each setter raises
 * PropertyChanged only when the value actually changes, with strings compared ordinally. The
 * constructors chain from the fewest arguments upward, so the default DelimiterIndex of -1 is set
 * first and later overwritten.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace BrilaRix.Model.LabelEditor
{
    public class DataItem : System.ComponentModel.INotifyPropertyChanged
    {
        private string _Value;
        private string _Prefix;
        private string _Suffix;
        private int _DelimiterIndex;
        private string _OtherDelimiter;
        private string _Copies;

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Public properties

        public virtual string Value
        {
            get { return _Value; }
            set
            {
                // Ordinal comparison: a change in letter case alone counts as a change and raises
                // the event.
                if (string.Equals(_Value, value, StringComparison.Ordinal))
                    return;
                _Value = value;
                OnPropertyChanged("Value");
            }
        }

        public virtual string Prefix
        {
            get { return _Prefix; }
            set
            {
                if (string.Equals(_Prefix, value, StringComparison.Ordinal))
                    return;
                _Prefix = value;
                OnPropertyChanged("Prefix");
            }
        }

        public virtual string Suffix
        {
            get { return _Suffix; }
            set
            {
                if (string.Equals(_Suffix, value, StringComparison.Ordinal))
                    return;
                _Suffix = value;
                OnPropertyChanged("Suffix");
            }
        }

        /// <summary>
        /// Picks the delimiter in generateDelimeter: -1 gives none, 0 to 4 give fixed characters,
        /// any other value uses OtherDelimiter.
        /// </summary>
        public virtual int DelimiterIndex
        {
            get { return _DelimiterIndex; }
            set
            {
                if (_DelimiterIndex == value)
                    return;
                _DelimiterIndex = value;
                OnPropertyChanged("DelimiterIndex");
            }
        }

        public virtual string OtherDelimiter
        {
            get { return _OtherDelimiter; }
            set
            {
                if (string.Equals(_OtherDelimiter, value, StringComparison.Ordinal))
                    return;
                _OtherDelimiter = value;
                OnPropertyChanged("OtherDelimiter");
            }
        }

        /// <summary>
        /// How many times the item is repeated when the labels are generated (a number as text).
        /// </summary>
        public virtual string Copies
        {
            get { return _Copies; }
            set
            {
                if (string.Equals(_Copies, value, StringComparison.Ordinal))
                    return;
                _Copies = value;
                OnPropertyChanged("Copies");
            }
        }

        #endregion Public properties

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Generates the delimeter from
        /// the combo box the user chooses
        /// </summary>
        /// <returns>Char array of the delimiter</returns>
        private char[] generateDelimeter()
        {
            char[] delimiter;
            // Any index other than -1 to 4, including other negatives, reaches the default branch,
            // which needs OtherDelimiter to be non-null or ToCharArray throws
            // NullReferenceException.
            switch (DelimiterIndex)
            {
                case -1:
                    delimiter = new char[] { };
                    break;
                case 0:
                    delimiter = new char[] { '\t' };
                    break;
                case 1:
                    delimiter = new char[] { ';' };
                    break;
                case 2:
                    delimiter = new char[] { ',' };
                    break;
                case 3:
                    delimiter = new char[] { ' ' };
                    break;
                case 4:
                    delimiter = new char[] { '\n' };
                    break;
                default:
                    delimiter = OtherDelimiter.ToCharArray();
                    break;
            }
            return delimiter;
        }

        /// <summary>
        /// Formats the string to prefix + delim + data + delim + suffix
        /// </summary>
        /// <returns>Formatted string</returns>
        public override string ToString()
        {
            // Example: Prefix "A", Value "12", Suffix "B" and DelimiterIndex 2 give "A,12,B"; with
            // DelimiterIndex -1 the empty array adds nothing and the result is "A12B".
            StringBuilder sb = new StringBuilder();

            // A null Prefix or Suffix is skipped, but the delimiters are still written around the
            // value.
            if (Prefix != null)
            {
                sb.Append(Prefix);
            }
            // append delimeter
            sb.Append(generateDelimeter());

            // A null Value appends nothing, so the two delimiters end up next to each other.
            sb.Append(Value);

            // append delimiter
            sb.Append(generateDelimeter());

            if (Suffix != null)
            {
                sb.Append(Suffix);
            }

            return sb.ToString();
        }

        public DataItem()
        {
            // Without this the field's default of 0 would select a tab; -1 means no delimiter.
            DelimiterIndex = -1;
        }

        public DataItem(string Value)
            : this()
        {
            this.Value = Value;
        }
        /// <summary>
        /// Runs this(Value) and so this() first, then overwrites DelimiterIndex and sets the
        /// remaining fields.
        /// </summary>
        public DataItem(string Value, int DelimiterIndex, string Prefix, string Suffix, string OtherDelimiter)
            : this(Value)
        {
            this.DelimiterIndex = DelimiterIndex;
            this.Prefix = Prefix;
            this.Suffix = Suffix;
            this.OtherDelimiter = OtherDelimiter;
        }

        /// <summary>
        /// Copies stays null under the other constructors and is set only here or through its
        /// property.
        /// </summary>
        public DataItem(string Value, int DelimiterIndex, string Prefix, string Suffix, string OtherDelimiter, string Copies)
            : this(Value, DelimiterIndex, Prefix, Suffix, OtherDelimiter)
        {
            this.Copies = Copies;
        }
    }
}
