/*
 * Observable data for a placeholder: a list of object IDs, a title and a descriptor. Each scalar
 * setter raises PropertyChanged only when the value differs. ObjectIdsDisplay is computed from
 * ObjectIds, so every change to the list raises notifications for both names. The constructor ties
 * collection edits to those notifications.
 */
using BrilaRix.Model.Converters;
using System;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Linq;
using BrilaRix.Model.LabelNs;

namespace BrilaRix.Model
{
    [Serializable]
    public class PlaceholderData : INotifyPropertyChanged
    {
        /// <summary>
        /// The handler is attached to the collection created together with the object; the
        /// ObjectIds setter does not attach it to a replacement collection.
        /// </summary>
        public PlaceholderData()
        {
            // Subscribe to the ObjectIds collection change event
            ObjectIds.CollectionChanged += (_, __) =>
            {
                // Notify both the collection and its display text
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ObjectIdsDisplay)));
                // ObjectIds is raised as well, so bindings to the collection property refresh on
                // every add, remove or reset.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ObjectIds)));
            };
        }

        private ObservableCollection<string> _objectIds = new ObservableCollection<string>();
        [JsonProperty("objectIds")]
        public ObservableCollection<string> ObjectIds
        {
            get { return _objectIds; }
            set
            {
                // Assigning the same instance again raises nothing.
                if (_objectIds == value)
                    return;

                _objectIds = value;

                // Notify dependent properties
                OnPropertyChanged(nameof(ObjectIdsDisplay));
                OnPropertyChanged(nameof(ObjectIds));
            }
        }

        private string _title;
        [JsonProperty("title")]
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _descriptor;
        [JsonProperty("descriptor")]
        public string Descriptor
        {
            get { return _descriptor; }
            set
            {
                if (string.Equals(_descriptor, value, StringComparison.Ordinal))
                    return;

                _descriptor = value;
                OnPropertyChanged(nameof(Descriptor));
            }
        }

        // Bridge property for XAML bindings
        public string ObjectIdsDisplay
        {
            // Joins the IDs with a comma and a newline, so ["A","B"] gives "A,\nB" and an empty
            // list gives "".
            get
            {
                // Join the ObjectIds collection as a single string for display
                return string.Join(",\n", ObjectIds);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
