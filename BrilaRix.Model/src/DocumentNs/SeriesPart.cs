/*
 * Describes one part of a series as a JSON-mapped, change-notifying object: prefix and suffix
 * text, start and end values kept as strings, an integer step, a priority, a SeriesType, and the
 * flags Number and Asc. Each setter returns without notifying when the new value equals the stored
 * one, comparing strings ordinally and the other fields with ==. Otherwise it stores the value and
 * raises PropertyChanged with the property's name. Data-annotation Required markers flag Start,
 * End, Step, Priority and Type for validators that read them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BrilaRix.Model.Converters;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace BrilaRix.Model.DocumentNs
{
    [Serializable]
    public class SeriesPart : RuntimeEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields that only the setters write, so each stored change goes with one
        /// notification.
        /// </summary>
        private string _prefix;
        private string _suffix;
        private string _start;
        private string _end;
        private int _step;
        private bool _number;
        private int _priority;
        private SeriesType _type;
        private bool _asc;

        /// <summary>
        /// Prefix and Suffix pass through HtmlSafeConverter when read from or written to JSON, the
        /// same converter Series uses for its own prefix and suffix.
        /// </summary>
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
        /// On a string, RequiredAttribute by default rejects null, empty and whitespace-only values
        /// when validation runs, and Start is kept as text, so no numeric parsing happens here.
        /// </summary>
        [JsonProperty("start")]
        [Required]
        public string Start
        {
            get
            {
                return this._start;
            }
            set
            {
                if (string.Equals(this._start, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._start = value;
                this.OnPropertyChanged("Start");
            }
        }

        [JsonProperty("end")]
        [Required]
        public string End
        {
            get
            {
                return this._end;
            }
            set
            {
                if (string.Equals(this._end, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._end = value;
                this.OnPropertyChanged("End");
            }
        }

        /// <summary>
        /// Required on a non-nullable int is met by every value, 0 included, because an int can
        /// never be null.
        /// </summary>
        [JsonProperty("step")]
        [Required]
        public int Step
        {
            get
            {
                return this._step;
            }
            set
            {
                if (this._step == value)
                {
                    return;
                }
                this._step = value;
                this.OnPropertyChanged("Step");
            }
        }

        [JsonProperty("number")]
        public bool Number
        {
            get
            {
                return this._number;
            }
            set
            {
                if (this._number == value)
                {
                    return;
                }
                this._number = value;
                this.OnPropertyChanged("Number");
            }
        }

        [JsonProperty("priority")]
        [Required]
        public int Priority
        {
            get
            {
                return this._priority;
            }
            set
            {
                if (this._priority == value)
                {
                    return;
                }
                this._priority = value;
                this.OnPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// StringEnumConverter writes the enum as its member name instead of its number and reads
        /// that name back.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        [Required]
        public SeriesType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                if (this._type == value)
                {
                    return;
                }
                this._type = value;
                this.OnPropertyChanged("Type");
            }
        }

        [JsonProperty("asc")]
        public bool Asc
        {
            get
            {
                return this._asc;
            }
            set
            {
                if (this._asc == value)
                {
                    return;
                }
                this._asc = value;
                this.OnPropertyChanged("Asc");
            }
        }

        /// <summary>
        /// Left out of binary serialization, so subscribers are not carried along with the data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local before the null check, so a concurrent unsubscribe cannot
        /// leave a null delegate to call, and it is virtual so subclasses can extend notification.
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
