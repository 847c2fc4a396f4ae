/*
 * Holds the state of a toggle-style button: whether it is enabled, a typed value, a separate UI
 * value and the two captions shown for checked and unchecked. Content is derived from Value and
 * the two captions, so each setter that feeds it also raises PropertyChanged for Content before
 * its own name, letting bound views refresh the caption. Setters skip equal values, compared with
 * object.Equals for T and ordinal comparison for strings.
 */
using System;
using Newtonsoft.Json;

namespace BrilaRix.Model.LabelEditor
{
    public class ButtonState<T> : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _IsEnabled;
        [JsonProperty("enabled")]
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                if (_IsEnabled == value)
                    return;

                _IsEnabled = value;

                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        private T _Value;
        [JsonProperty("value")]
        public T Value
        {
            get => _Value;
            set
            {
                // Static object.Equals handles null on either side, so setting a null T to null
                // again raises nothing.
                if (Equals(_Value, value))
                    return;

                _Value = value;

                OnPropertyChanged(nameof(Content));
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Kept apart from Value: changing it raises only UI_Value and never touches Content.
        /// </summary>
        private T _UI_Value;
        public T UI_Value
        {
            get => _UI_Value;
            set
            {
                if (Equals(_UI_Value, value))
                    return;

                _UI_Value = value;

                OnPropertyChanged(nameof(UI_Value));
            }
        }


        private string _CheckedContent;
        public string CheckedContent
        {
            get => _CheckedContent;
            set
            {
                if (string.Equals(_CheckedContent, value, StringComparison.Ordinal))
                    return;

                _CheckedContent = value;

                OnPropertyChanged(nameof(Content));
                OnPropertyChanged(nameof(CheckedContent));
            }
        }

        private string _UnCheckedContent;
        public string UnCheckedContent
        {
            get => _UnCheckedContent;
            set
            {
                if (string.Equals(_UnCheckedContent, value, StringComparison.Ordinal))
                    return;

                _UnCheckedContent = value;

                OnPropertyChanged(nameof(Content));
                OnPropertyChanged(nameof(UnCheckedContent));
            }
        }

        public string Content
        {
            get
            {
                // Only a bool Value selects a caption: for T of bool, true gives CheckedContent
                // and false gives UnCheckedContent, e.g. false with UnCheckedContent "Off" yields
                // "Off"; any other type, or a null Value, gives an empty string.
                if (Value is bool checkedValue)
                    return bool.Parse(Value.ToString()) ? CheckedContent : UnCheckedContent;
                return string.Empty;
            }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public ButtonState() { }
        /// <summary>
        /// Captions are set through their setters, so events fire, though nothing can be subscribed
        /// yet.
        /// </summary>
        public ButtonState(string checkedContent, string unCheckedContent) : this()
        {
            CheckedContent = checkedContent;
            UnCheckedContent = unCheckedContent;
        }
    }
}
