/*
 * Plain model objects for a wizard: a Category holds Labels, each Label holds per-language Legend
 * entries, and a Configure ties printer settings to two View records, one for preview and one for
 * print. Every entity class keeps its values in private fields and raises PropertyChanged from a
 * setter only when the new value differs from the stored one, so bound listeners get no redundant
 * events. Set and PartNumber have no notification and only hold data, with Set formatting itself
 * as JSON-like text.
 */
using BrilaRix.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;

namespace BrilaRix.Model.Wizard
{
    /// <summary>
    /// One language-specific text of a label, optionally with an image and a header; Language and
    /// Text carry Required for data-annotation validation.
    /// </summary>
    [Serializable]
    public class Legend : AbstractEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// The properties below read these fields directly and write them only through setters that
        /// check for a change first.
        /// </summary>
        private string _language;
        private string _text;
        private string _image;
        private int _imageType;
        private string _header;

        [Required]
        public string Language
        {
            get => _language;
            set
            {
                // Ordinal comparison treats null as equal to null and is case-sensitive, so
                // changing "en" to "EN" raises an event while assigning the same string again
                // raises none.
                if (string.Equals(_language, value, StringComparison.Ordinal))
                    return;

                _language = value;
                OnPropertyChanged("Language");
            }
        }

        [Required]
        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                    return;

                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public string Image
        {
            get => _image;
            set
            {
                if (string.Equals(_image, value, StringComparison.Ordinal))
                    return;

                _image = value;
                OnPropertyChanged("Image");
            }
        }

        public int ImageType
        {
            get => _imageType;
            set
            {
                // Ints compare by value, so setting 3 when the field already holds 3 returns early
                // with no notification.
                if (_imageType == value)
                    return;

                _imageType = value;
                OnPropertyChanged("ImageType");
            }
        }

        public string Header
        {
            get => _header;
            set
            {
                if (string.Equals(_header, value, StringComparison.Ordinal))
                    return;

                _header = value;
                OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// The field: target puts NonSerialized on the event's backing delegate, so subscribers are
        /// not written out when the entity is serialized and a deserialized copy starts with no
        /// handlers.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can add work around each notification; every setter passes its
        /// property name as a string literal, so renaming a property means updating that literal
        /// too.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate into a local first means a handler removed on another thread
            // between the null check and the call cannot make the invocation hit null.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A label of a given sign type whose per-language texts are held in Legends.
    /// </summary>
    [Serializable]
    public class Label : AbstractEntity, INotifyPropertyChanged
    {
        private string _text;
        private string _signType;
        private System.Collections.ObjectModel.ObservableCollection<Legend> _legends;

        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                    return;

                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public string SignType
        {
            get => _signType;
            set
            {
                if (string.Equals(_signType, value, StringComparison.Ordinal))
                    return;

                _signType = value;
                OnPropertyChanged("SignType");
            }
        }

        [ValidateObject]
        public System.Collections.ObjectModel.ObservableCollection<Legend> Legends
        {
            get => _legends;
            set
            {
                // Reference comparison: assigning a new collection with identical items still
                // notifies, while adding or removing items in the existing collection never
                // reaches this setter and is reported only by the collection's own
                // CollectionChanged event.
                if (_legends == value)
                    return;

                _legends = value;
                OnPropertyChanged("Legends");
            }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Named group of labels, the top of the Category to Label to Legend tree; Name is Required.
    /// </summary>
    [Serializable]
    public class Category : AbstractEntity, INotifyPropertyChanged
    {
        private string _name;
        private System.Collections.ObjectModel.ObservableCollection<Label> _labels;

        [Required]
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [ValidateObject]
        public System.Collections.ObjectModel.ObservableCollection<Label> Labels
        {
            get => _labels;
            set
            {
                if (_labels == value)
                    return;

                _labels = value;
                OnPropertyChanged("Labels");
            }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Printer setup for one sign: identifiers, size, part number and layout flags, plus separate
    /// View records for on-screen preview and for printing.
    /// </summary>
    [Serializable]
    public class Configure : AbstractEntity, INotifyPropertyChanged
    {
        private string _id;
        private int _printerType;
        private string _size;
        private string _partNumber;
        private string _signType;
        private bool _preprintedHeader;
        private bool _landscapeOnly;
        private View _preview;
        private View _print;

        [Required]
        public string Id
        {
            get => _id;
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                    return;

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [Required]
        public int PrinterType
        {
            get => _printerType;
            set
            {
                if (_printerType == value)
                    return;

                _printerType = value;
                OnPropertyChanged("PrinterType");
            }
        }

        [Required]
        public string Size
        {
            get => _size;
            set
            {
                if (string.Equals(_size, value, StringComparison.Ordinal))
                    return;

                _size = value;
                OnPropertyChanged("Size");
            }
        }

        [Required]
        public string PartNumber
        {
            get => _partNumber;
            set
            {
                if (string.Equals(_partNumber, value, StringComparison.Ordinal))
                    return;

                _partNumber = value;
                OnPropertyChanged("PartNumber");
            }
        }

        [Required]
        public string SignType
        {
            get => _signType;
            set
            {
                if (string.Equals(_signType, value, StringComparison.Ordinal))
                    return;

                _signType = value;
                OnPropertyChanged("SignType");
            }
        }

        [Required]
        public bool PreprintedHeader
        {
            get => _preprintedHeader;
            set
            {
                if (_preprintedHeader == value)
                    return;

                _preprintedHeader = value;
                OnPropertyChanged("PreprintedHeader");
            }
        }

        [Required]
        public bool LandscapeOnly
        {
            get => _landscapeOnly;
            set
            {
                if (_landscapeOnly == value)
                    return;

                _landscapeOnly = value;
                OnPropertyChanged("LandscapeOnly");
            }
        }

        [Required]
        public View Preview
        {
            get => _preview;
            set
            {
                // Unlike the string setters, this uses no ordinal or value comparison; the ==
                // operator alone decides whether Preview changed.
                if (_preview == value)
                    return;

                _preview = value;
                OnPropertyChanged("Preview");
            }
        }

        [Required]
        public View Print
        {
            get => _print;
            set
            {
                if (_print == value)
                    return;

                _print = value;
                OnPropertyChanged("Print");
            }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Appearance of one output target, used by Configure for both Preview and Print; all three
    /// properties are Required.
    /// </summary>
    [Serializable]
    public class View : AbstractEntity, INotifyPropertyChanged
    {
        private string _id;
        private string _labelColor;
        private string _headerImage;

        [Required]
        public string Id
        {
            get => _id;
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                    return;

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [Required]
        public string LabelColor
        {
            get => _labelColor;
            set
            {
                if (string.Equals(_labelColor, value, StringComparison.Ordinal))
                    return;

                _labelColor = value;
                OnPropertyChanged("LabelColor");
            }
        }

        [Required]
        public string HeaderImage
        {
            get => _headerImage;
            set
            {
                if (string.Equals(_headerImage, value, StringComparison.Ordinal))
                    return;

                _headerImage = value;
                OnPropertyChanged("HeaderImage");
            }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Groups a map from int keys to optional int values with a list of part numbers; neither
    /// property is initialised, so both start as null.
    /// </summary>
    [Serializable]
    public class Set
    {
        public XmlDictionary<int, int?> Conditions { get; set; }

        public List<PartNumber> PartNumbers { get; set; }

        /// <summary>
        /// Produces a JSON-like text that tolerates null in either property and in any list
        /// element.
        /// </summary>
        public override string ToString()
        {
            // Each element goes through string.Format, which uses its ToString; PartNumber does
            // not override ToString, so two parts with a null between them render as
            // [BrilaRix.Model.Wizard.PartNumber, null, BrilaRix.Model.Wizard.PartNumber], and an
            // empty list gives [].
            var partNumbers = PartNumbers == null
                ? "null"
                : "[" + string.Join(", ", PartNumbers.Select(p => p == null
                    ? "null"
                    : string.Format(CultureInfo.InvariantCulture, "{0}", p))) + "]";

            // Doubled braces emit literal braces, and the cast to object lets ?? substitute the
            // string "null" for a missing dictionary; with Conditions null and an empty list the
            // result is {T: "Set", Conditions: null, PartNumbers: []}.
            return string.Format(CultureInfo.InvariantCulture,
                "{{T: \"Set\", Conditions: {0}, PartNumbers: {1}}}",
                (object)Conditions ?? "null", partNumbers);
        }
    }

    /// <summary>
    /// Identifies one output format by key and name, as plain auto-properties with no validation or
    /// notification.
    /// </summary>
    [Serializable]
    public class PartNumber
    {
        public string FormatKey { get; set; }
        public string FormatName { get; set; }
    }
}
