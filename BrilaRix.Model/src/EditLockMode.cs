using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

namespace BrilaRix.Model {
    [Serializable]
    public class EditLockMode : RuntimeEntity, INotifyPropertyChanged {
        bool lockContent;
        bool lockStructure;

        [JsonProperty("lockContent")]
        public bool LockContent {
            get { return lockContent; }
            set {
                if (lockContent == value)
                    return;
                lockContent = value;

                OnPropertyChanged(nameof(LockContent));
            }
        }

        [JsonProperty("lockStructure")]
        public bool LockStructure {
            get { return lockStructure; }
            set {
                if (lockStructure == value)
                    return;
                lockStructure = value;

                OnPropertyChanged(nameof(LockStructure));
            }
        }


        public EditLockMode() {
        }

        public EditLockMode(bool lockContent, bool lockStructure) : this() {
            LockContent = lockContent;
            LockStructure = lockStructure;
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public override string ToString() {
            return FormattableString.Invariant($"{{T: \"EditLockMode\", LockContent: {LockContent}, LockStructure: {LockStructure}, RuntimeId: \"{RuntimeId ?? "null"}\", Error: \"{Error ?? "null"}\"}}");
        }
    }
}
