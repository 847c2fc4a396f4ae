/*
 * Time offset held as separate counts from years down to seconds, each bound to its own JSON key.
 * Each setter notifies with a literal property name, and only on change. IsInvalid is a
 * validation-only flag that is never written to JSON.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class DateChange : RuntimeEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// No range checks: values may be negative or exceed their unit, for example 90 minutes,
        /// and nothing here normalises them.
        /// </summary>
        [JsonProperty("years")]
        public int Years
        {
            get => (_Years);
            set
            {
                if (_Years == value) return;
                _Years = value;
                // Literal names must match the property names exactly. If a property is renamed
                // without updating its string, listeners bound by name stop receiving its changes.
                OnPropertyChanged("Years");
            }
        }

        int _Years;

        [JsonProperty("months")]
        public int Months
        {
            get => (_Months);
            set
            {
                if (_Months == value) return;
                _Months = value;
                OnPropertyChanged("Months");
            }
        }

        int _Months;

        [JsonProperty("weeks")]
        public int Weeks
        {
            get => (_Weeks);
            set
            {
                if (_Weeks == value) return;
                _Weeks = value;
                OnPropertyChanged("Weeks");
            }
        }

        int _Weeks;

        [JsonProperty("days")]
        public int Days
        {
            get => (_Days);
            set
            {
                if (_Days == value) return;
                _Days = value;
                OnPropertyChanged("Days");
            }
        }

        int _Days;

        [JsonProperty("hours")]
        public int Hours
        {
            get => (_Hours);
            set
            {
                if (_Hours == value) return;
                _Hours = value;
                OnPropertyChanged("Hours");
            }
        }

        int _Hours;

        [JsonProperty("minutes")]
        public int Minutes
        {
            get => (_Minutes);
            set
            {
                if (_Minutes == value) return;
                _Minutes = value;
                OnPropertyChanged("Minutes");
            }
        }

        int _Minutes;

        [JsonProperty("seconds")]
        public int Seconds
        {
            get => (_Seconds);
            set
            {
                if (_Seconds == value) return;
                _Seconds = value;
                OnPropertyChanged("Seconds");
            }
        }

        int _Seconds;

        /// <summary>
        /// Excluded from JSON, so the flag is never saved, and an instance loaded from JSON starts
        /// with it false.
        /// </summary>
        [JsonIgnore]
        [Range(typeof(bool), "false", "false")]
        public bool IsInvalid
        {
            get => (_IsInvalid);
            set
            {
                if (_IsInvalid == value) return;
                _IsInvalid = value;
                OnPropertyChanged("IsInvalid");
            }
        }

        bool _IsInvalid;

        /// <summary>
        /// Leaves every count at zero, which is an empty offset.
        /// </summary>
        public DateChange()
        {
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Keeps subscriber delegates out of [Serializable] field serialization, so listeners are
        /// not serialized along with the data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
