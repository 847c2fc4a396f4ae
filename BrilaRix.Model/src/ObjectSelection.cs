using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

namespace BrilaRix.Model {
    [Serializable]
    public class ObjectSelection : RuntimeEntity, INotifyPropertyChanged {
        int tableCount;
        int cellCount;
        int withContentCount;
        int withoutContentCount;

        [JsonProperty("tableCount")]
        public int TableCount {
            get { return tableCount; }
            set {
                if (tableCount == value)
                    return;
                tableCount = value;

                OnPropertyChanged(nameof(TableCount));
            }
        }

        [JsonProperty("cellCount")]
        public int CellCount {
            get { return cellCount; }
            set {
                if (cellCount == value)
                    return;
                cellCount = value;

                OnPropertyChanged(nameof(CellCount));
            }
        }

        [JsonProperty("withContentCount")]
        public int WithContentCount {
            get { return withContentCount; }
            set {
                if (withContentCount == value)
                    return;
                withContentCount = value;

                OnPropertyChanged(nameof(WithContentCount));
            }
        }

        [JsonProperty("withoutContentCount")]
        public int WithoutContentCount {
            get { return withoutContentCount; }
            set {
                if (withoutContentCount == value)
                    return;
                withoutContentCount = value;

                OnPropertyChanged(nameof(WithoutContentCount));
            }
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
            return FormattableString.Invariant($"{{T: \"ObjectSelection\", TableCount: {TableCount}, CellCount: {CellCount}, WithContentCount: {WithContentCount}, WithoutContentCount: {WithoutContentCount}, RuntimeId: \"{RuntimeId ?? "null"}\", Error: \"{Error ?? "null"}\"}}");
        }
    }
}
