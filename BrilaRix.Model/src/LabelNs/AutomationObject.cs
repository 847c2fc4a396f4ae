/*
 * Label object that carries one string under the JSON key "data". The setter compares ordinally
 * and calls the inherited OnPropertyChanged only when the new string actually differs.
 */
using System;
using DevExpress.Mvvm;
using BrilaRix.PrintDoc;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class AutomationObject : ObjectItem
    {
        [JsonProperty("data")]
        public string Data {
            get => (_Data);
            set
            {
                if (String.Equals(_Data, value, StringComparison.Ordinal)) return;
                _Data = value;
                OnPropertyChanged(nameof(Data));
            }
        } 
        string _Data;

        public AutomationObject() : base()
        {
        }
    }
}
