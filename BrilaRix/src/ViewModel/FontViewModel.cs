/*
 * Two bindable holders of text formatting state that notify views through INotifyPropertyChanged.
 * Each setter first compares the new value with the stored one and returns early when they are
 * equal, so PropertyChanged fires only on a real change and setting the same value again raises
 * nothing. FontViewModel and FontViewPartModel have identical members and behavior, but each keeps
 * its own fields and event, and nothing here links them. A change to the pattern has to be made in
 * both. Colors are kept as plain strings with no parsing or checking here.
 */
using System;
using System.ComponentModel;

namespace BrilaRix.ViewModel
{
    public class FontViewModel : INotifyPropertyChanged
    {
        private String fontFamily;
        /// <summary>
        /// Nullable so that "no size" is stored apart from any number.
        /// </summary>
        private float? fontSize;
        private bool bold;
        private bool italic;
        private bool strikethrough;
        private bool underline;
        private bool subscript;
        private bool superscript;
        /// <summary>
        /// Held as raw strings; whatever format the view supplies is stored unchanged.
        /// </summary>
        private string backgroundColor;
        private string fontColor;

        public virtual String FontFamily
        {
            get { return fontFamily; }
            set
            {
                // The comparison is ordinal, so "Arial" and "arial" count as different and raise a
                // change, while two nulls count as equal and raise nothing.
                if (String.Equals(fontFamily, value, StringComparison.Ordinal)) return;
                fontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        public virtual float? FontSize
        {
            get { return fontSize; }
            set
            {
                // This resolves to object.Equals on boxed values: two nulls are equal, null and 12
                // differ, and two NaN sizes count as equal, so NaN set twice raises only one
                // change.
                if (Nullable<float>.Equals(fontSize, value)) return;
                fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }
        public bool Bold
        {
            get { return bold; }
            set
            {
                if (bold == value) return;
                bold = value;
                OnPropertyChanged("Bold");
            }
        }
        public bool Italic
        {
            get { return italic; }
            set
            {
                if (italic == value) return;
                italic = value;
                OnPropertyChanged("Italic");
            }
        }
        public bool Strikethrough
        {
            get { return strikethrough; }
            set
            {
                if (strikethrough == value) return;
                strikethrough = value;
                OnPropertyChanged("Strikethrough");
            }
        }
        public bool Underline
        {
            get { return underline; }
            set
            {
                if (underline == value) return;
                underline = value;
                OnPropertyChanged("Underline");
            }
        }
        public bool Subscript
        {
            get { return subscript; }
            set
            {
                // Subscript and Superscript are independent flags; nothing here stops both from
                // being true at once.
                if (subscript == value) return;
                subscript = value;
                OnPropertyChanged("Subscript");
            }
        }
        public bool Superscript
        {
            get { return superscript; }
            set
            {
                if (superscript == value) return;
                superscript = value;
                OnPropertyChanged("Superscript");
            }
        }
        public string BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                if (String.Equals(backgroundColor, value, StringComparison.Ordinal)) return;
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
        public string FontColor
        {
            get { return fontColor; }
            set
            {
                if (String.Equals(fontColor, value, StringComparison.Ordinal)) return;
                fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local before the null check, so if a handler is removed on
        /// another thread between the check and the call, the call cannot hit null. Property names
        /// are passed as literals, so renaming a property means updating its string too.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Has the same members, comparisons and notifications as FontViewModel, with separate storage
    /// and a separate event.
    /// </summary>
    public class FontViewPartModel : INotifyPropertyChanged
    {
        private String fontFamily;
        private float? fontSize;
        private bool bold;
        private bool italic;
        private bool strikethrough;
        private bool underline;
        private bool subscript;
        private bool superscript;
        private string backgroundColor;
        private string fontColor;

        public virtual String FontFamily
        {
            get { return fontFamily; }
            set
            {
                if (String.Equals(fontFamily, value, StringComparison.Ordinal)) return;
                fontFamily = value;
                OnPropertyChanged("FontFamily");
            }
        }

        public virtual float? FontSize
        {
            get { return fontSize; }
            set
            {
                if (Nullable<float>.Equals(fontSize, value)) return;
                fontSize = value;
                OnPropertyChanged("FontSize");
            }
        }
        public bool Bold
        {
            get { return bold; }
            set
            {
                if (bold == value) return;
                bold = value;
                OnPropertyChanged("Bold");
            }
        }
        public bool Italic
        {
            get { return italic; }
            set
            {
                if (italic == value) return;
                italic = value;
                OnPropertyChanged("Italic");
            }
        }
        public bool Strikethrough
        {
            get { return strikethrough; }
            set
            {
                if (strikethrough == value) return;
                strikethrough = value;
                OnPropertyChanged("Strikethrough");
            }
        }
        public bool Underline
        {
            get { return underline; }
            set
            {
                if (underline == value) return;
                underline = value;
                OnPropertyChanged("Underline");
            }
        }
        public bool Subscript
        {
            get { return subscript; }
            set
            {
                if (subscript == value) return;
                subscript = value;
                OnPropertyChanged("Subscript");
            }
        }
        public bool Superscript
        {
            get { return superscript; }
            set
            {
                if (superscript == value) return;
                superscript = value;
                OnPropertyChanged("Superscript");
            }
        }
        public string BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                if (String.Equals(backgroundColor, value, StringComparison.Ordinal)) return;
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
        public string FontColor
        {
            get { return fontColor; }
            set
            {
                if (String.Equals(fontColor, value, StringComparison.Ordinal)) return;
                fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses the same local-copy null check as FontViewModel.OnPropertyChanged; the names passed
        /// in must match the property names exactly for bindings to refresh.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
