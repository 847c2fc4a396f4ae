/*
 * Stores the preferences for two-sided printing, namely the back side orientation, the legend
 * content and the display mode, as observable state. Each setter raises PropertyChanged with the
 * property's name only when the value changes, and the event's backing field is marked
 * NonSerialized so subscribers stay out of serialized data.
 */
using System;
using System.ComponentModel;

namespace BrilaRix.Model.LabelEditor
{
    [Serializable]
    public class TwoSidedPrintPreferences : RuntimeEntity, System.ComponentModel.INotifyPropertyChanged
    {
        private BackSideOrientation backSideOrientation;
        private LegendContent legendContent;
        private DisplayMode displayMode;

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Public properties

        /// <summary>
        /// Property and type share the name BackSideOrientation; C# resolves the name to the type
        /// or the property from context, as with the other two properties.
        /// </summary>
        public virtual BackSideOrientation BackSideOrientation
        {
            get { return backSideOrientation; }
            set
            {
                if (backSideOrientation == value)
                    return;
                backSideOrientation = value;
                OnPropertyChanged("BackSideOrientation");
            }
        }

        public virtual LegendContent LegendContent
        {
            get { return legendContent; }
            set
            {
                if (legendContent == value)
                    return;
                legendContent = value;
                OnPropertyChanged("LegendContent");
            }
        }

        public virtual DisplayMode DisplayMode
        {
            get { return displayMode; }
            set
            {
                if (displayMode == value)
                    return;
                displayMode = value;
                OnPropertyChanged("DisplayMode");
            }
        }

        #endregion Public properties

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public TwoSidedPrintPreferences()
        {
        }
    }

}
