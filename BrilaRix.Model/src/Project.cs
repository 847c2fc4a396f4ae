using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BrilaRix.Model
{
    /// <summary>
    /// Project entity
    /// </summary>
    [Serializable]
    public class Project : RuntimeEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// project id
        /// </summary>
        [JsonProperty("id")]
        public int? Id
        {
            get { return ProjId; }
            set
            {
                // The event is raised only on a real change, so assigning the same id again
                // notifies no one.
                if (Equals(ProjId, value))
                {
                    return;
                }
                ProjId = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Project name
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return Nm; }
            set
            {
                // This is an ordinal comparison in which two nulls count as equal, so setting null
                // over null raises nothing.
                if (string.Equals(Nm, value))
                {
                    return;
                }
                Nm = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// List of <see cref="Document"/>
        /// </summary>
        [JsonProperty("documents")]
        public List<Document> Documents
        {
            get { return Doc; }
            set
            {
                // Equals here compares list references, not contents, so changing items inside the
                // same list raises no event, and only a new list instance does.
                if (Equals(Doc, value))
                {
                    return;
                }
                Doc = value;
                OnPropertyChanged(nameof(Documents));
            }
        }

        /// <summary>
        /// Project password
        /// </summary>
        [JsonProperty("password")]
        public string Password
        {
            get { return Pwd; }
            set
            {
                if (string.Equals(Pwd, value))
                {
                    return;
                }
                Pwd = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// FileStream
        /// </summary>
        [JsonIgnore]
        public System.IO.FileStream FileStream
        {
            get { return FS; }
            set
            {
                // This is a reference comparison, so the event fires only when another stream
                // object is assigned.
                if (Equals(FS, value))
                {
                    return;
                }
                FS = value;
                OnPropertyChanged(nameof(FileStream));
            }
        }

        /// <summary>
        /// Version
        /// </summary>
        [JsonIgnore]
        public string Version
        {
            get { return Ver; }
            set
            {
                if (string.Equals(Ver, value))
                {
                    return;
                }
                Ver = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        /// <summary>
        /// Whether the project is a template
        /// </summary>
        [JsonProperty("template")]
        public bool Template
        {
            get { return Tpl; }
            set
            {
                if (Tpl == value)
                {
                    return;
                }
                Tpl = value;
                OnPropertyChanged(nameof(Template));
            }
        }

        #region view model members

        /// <summary>
        /// project id
        /// </summary>
        private int? ProjId;

        /// <summary>
        /// project name
        /// </summary>
        private string Nm;

        /// <summary>
        /// documents
        /// </summary>
        private List<Document> Doc;

        /// <summary>
        /// password
        /// </summary>
        private string Pwd;

        /// <summary>
        /// file stream
        /// </summary>
        private System.IO.FileStream FS;

        /// <summary>
        /// eda file version
        /// </summary>
        private string Ver;

        /// <summary>
        /// template flag
        /// </summary>
        private bool Tpl;

        #endregion

        #region override methods

        /// <summary>
        /// Override method ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each document is formatted with the invariant culture so numbers print the same
            // whatever the current locale, and a null entry in the list shows as "null" instead of
            // throwing.
            var documents = Documents != null
                ? "[" + string.Join(", ", Documents.Select(d => d != null ? string.Format(CultureInfo.InvariantCulture, "{0}", d) : "null")) + "]"
                : "null";
            // The doubled braces are literal braces in the format string. FileStream is cast to
            // object so the null fallback can be a string. The password is shown masked.
            return string.Format(CultureInfo.InvariantCulture,
                "{{T: \"Project\", Id: {0}, Name: \"{1}\", Documents: {2}, Password: \"{3}\", " +
                "FileStream: {4}, Version: \"{5}\", RuntimeId: \"{6}\", Error: \"{7}\"}}",
                Id, Name ?? "null", documents, Password != null ? "***" : "null", (object)FileStream ?? "null",
                Version ?? "null", RuntimeId ?? "null", Error ?? "null");
        }

        #endregion

        #region implement interface members

        /// <summary>
        /// View model property changed event handler
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged method
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into a local so a subscriber removed on another thread between
            // the null check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
