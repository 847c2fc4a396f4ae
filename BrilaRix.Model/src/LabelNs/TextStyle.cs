/*
 * Three independent text flags: bold, italic and underlined. Each setter raises PropertyChanged
 * with its own property name only when the value actually changes, and JsonProperty fixes the
 * camelCase JSON names. Owners that hold a TextStyle are not notified of these flag changes unless
 * they subscribe to this event.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Windows;
using DevExpress.Mvvm;
using System.CodeDom.Compiler;

namespace BrilaRix.Model.LabelNs
{
    [Serializable]
    public class TextStyle : INotifyPropertyChanged
    {
        private bool isBold;
        [JsonProperty("isBold")]
        public bool IsBold
        {
            get { return isBold; }
            set
            {
                if (isBold != value)
                {
                    isBold = value;
                    OnPropertyChanged(nameof(IsBold));
                }
            }
        }

        private bool isItalic;
        [JsonProperty("isItalic")]
        public bool IsItalic
        {
            get { return isItalic; }
            set
            {
                if (isItalic != value)
                {
                    isItalic = value;
                    OnPropertyChanged(nameof(IsItalic));
                }
            }
        }

        private bool isUnderlined;
        [JsonProperty("isUnderlined")]
        public bool IsUnderlined
        {
            get { return isUnderlined; }
            set
            {
                if (isUnderlined != value)
                {
                    isUnderlined = value;
                    OnPropertyChanged(nameof(IsUnderlined));
                }
            }
        }

        /// <summary>
        /// Puts NonSerialized on the event's backing delegate field, so subscribers are not pulled
        /// into binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
