/*
 * Holds one series' settings as a JSON-mapped, change-notifying object: a collection of SeriesPart
 * items, text and count settings, style, identifiers, two content items, table info and data. Each
 * setter compares the new value with its backing field and returns early on a match, so
 * PropertyChanged fires only on a real change and carries the property's name. Strings compare
 * ordinally, the parts collection and the nullable count through object.Equals, and the other
 * objects by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BrilaRix.Annotations;
using BrilaRix.Model.Converters;
using BrilaRix.Model.LabelNs;
using Newtonsoft.Json;

namespace BrilaRix.Model.DocumentNs
{
    [Serializable]
    public class Series : RuntimeEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields that only the setters below write, so each stored change goes with
        /// exactly one notification.
        /// </summary>
        private ObservableCollection<SeriesPart> _parts;
        private string _prefix;
        private string _suffix;
        private string _copies;
        private int? _labelCount;
        private bool _collate;
        private Style _style;
        private int _labelIdx;
        private string _uid;
        private ContentItem _seriesObject;
        private ContentItem _holderObject;
        private TableSeriesInfo _tableInfo;
        private List<string> _data;

        [JsonProperty("parts")]
        public ObservableCollection<SeriesPart> Parts
        {
            get
            {
                return this._parts;
            }
            set
            {
                // ObservableCollection does not override Equals, so a new collection with the same
                // items still raises Parts, while adding or removing items in the current
                // collection raises nothing here.
                if (object.Equals(this._parts, value))
                {
                    return;
                }
                this._parts = value;
                this.OnPropertyChanged("Parts");
            }
        }

        [JsonProperty("prefix")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string Prefix
        {
            get
            {
                return this._prefix;
            }
            set
            {
                // With ordinal comparison, "A" and "a" count as different and raise the event,
                // while null to null counts as no change.
                if (string.Equals(this._prefix, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._prefix = value;
                this.OnPropertyChanged("Prefix");
            }
        }

        [JsonProperty("suffix")]
        [JsonConverter(typeof(HtmlSafeConverter))]
        public string Suffix
        {
            get
            {
                return this._suffix;
            }
            set
            {
                if (string.Equals(this._suffix, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._suffix = value;
                this.OnPropertyChanged("Suffix");
            }
        }

        /// <summary>
        /// Copies is stored as text, so this setter does no numeric parsing or range check.
        /// </summary>
        [JsonProperty("copies")]
        public string Copies
        {
            get
            {
                return this._copies;
            }
            set
            {
                if (string.Equals(this._copies, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._copies = value;
                this.OnPropertyChanged("Copies");
            }
        }

        [JsonProperty("labelCount")]
        public int? LabelCount
        {
            get
            {
                return this._labelCount;
            }
            set
            {
                // object.Equals boxes both nullable ints: null to null and 5 to 5 count as no
                // change, while null to 0 is a change and raises LabelCount.
                if (object.Equals(this._labelCount, value))
                {
                    return;
                }
                this._labelCount = value;
                this.OnPropertyChanged("LabelCount");
            }
        }

        [JsonProperty("collate")]
        public bool Collate
        {
            get
            {
                return this._collate;
            }
            set
            {
                if (this._collate == value)
                {
                    return;
                }
                this._collate = value;
                this.OnPropertyChanged("Collate");
            }
        }

        [JsonProperty("style")]
        [ValidateObject]
        public Style Style
        {
            get
            {
                return this._style;
            }
            set
            {
                // This is a reference comparison, so a different Style instance raises Style even
                // when its contents match, and edits inside the current Style raise nothing here.
                if ((object)this._style == value)
                {
                    return;
                }
                this._style = value;
                this.OnPropertyChanged("Style");
            }
        }

        [JsonProperty("labelIdx")]
        public int LabelIdx
        {
            get
            {
                return this._labelIdx;
            }
            set
            {
                if (this._labelIdx == value)
                {
                    return;
                }
                this._labelIdx = value;
                this.OnPropertyChanged("LabelIdx");
            }
        }

        [JsonProperty("uid")]
        public string Uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                if (string.Equals(this._uid, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._uid = value;
                this.OnPropertyChanged("Uid");
            }
        }

        [JsonProperty("seriesObject")]
        public ContentItem SeriesObject
        {
            get
            {
                return this._seriesObject;
            }
            set
            {
                // Compared by reference, like the other object-valued properties below.
                if ((object)this._seriesObject == value)
                {
                    return;
                }
                this._seriesObject = value;
                this.OnPropertyChanged("SeriesObject");
            }
        }

        [JsonProperty("holderObject")]
        public ContentItem HolderObject
        {
            get
            {
                return this._holderObject;
            }
            set
            {
                if ((object)this._holderObject == value)
                {
                    return;
                }
                this._holderObject = value;
                this.OnPropertyChanged("HolderObject");
            }
        }

        [JsonProperty("tableInfo")]
        public TableSeriesInfo TableInfo
        {
            get
            {
                return this._tableInfo;
            }
            set
            {
                if ((object)this._tableInfo == value)
                {
                    return;
                }
                this._tableInfo = value;
                this.OnPropertyChanged("TableInfo");
            }
        }

        /// <summary>
        /// Read and written through SingleValueArrayConverter&lt;string&gt; instead of the default
        /// list handling, and compared by reference, so editing the list in place raises no Data
        /// event.
        /// </summary>
        [JsonProperty("data")]
        [JsonConverter(typeof(SingleValueArrayConverter<string>))]
        public List<string> Data
        {
            get
            {
                return this._data;
            }
            set
            {
                if ((object)this._data == value)
                {
                    return;
                }
                this._data = value;
                this.OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// The event's backing field is left out of binary serialization, so a copy made that way
        /// starts with no subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name after copying the handler to a local, so a
        /// subscriber removing itself on another thread between the null check and the call cannot
        /// cause a null invocation. It is virtual, so a subclass can extend or replace
        /// notification, and the name passed is not checked against real properties.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
