/*
 * Holds the filter settings for the format screen and raises PropertyChanged whenever a setting
 * actually changes. Each instance opens its own NHibernate session from DbSessionProvider when it
 * is constructed and disposes it in the finalizer. Setting PrinterType uses that session to load
 * the names of every printer type in the same group into GroupPrinterTypes. This raises the
 * GroupPrinterTypes notification before the PrinterType one. Every setter returns early when the
 * new value equals the current one, so assigning the same value again raises no event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using BrilaRix.CommonUtils;
using NHibernate;
using NHibernate.Linq;

namespace BrilaRix.Model
{
    /// <summary>
    /// Filter Settings for the Format screen
    /// </summary>
    public class FormatFilter : INotifyPropertyChanged
    {
        ISession _Session;
        private ISession Session
        {
            get { return _Session; }
            set
            {
                // Reference comparison, so only assigning a different session object raises a
                // notification.
                if (_Session == value)
                    return;
                _Session = value;
                OnPropertyChanged("Session");
            }
        }

        public FormatFilter()
        {
            this.Session = DbSessionProvider.Instance.OpenSession();
        }

        /// <summary>
        /// Disposes the session only when the object is finalized; nothing else in the class closes
        /// it.
        /// </summary>
        ~FormatFilter()
        {
            Session.Dispose();
            Session = null;
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (value == _text)
                    return;
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        private PrinterType _printerType;
        /// <summary>
        /// Selected Printer type ( media supported)
        /// </summary>
        public PrinterType PrinterType
        {
            get { return _printerType; }
            set
            {
                if (value == _printerType)
                    return;
                _printerType = value;
                if (_printerType != null)
                {
                    // Matches types whose PrinterGroup equals the selected type's group. It also
                    // matches ungrouped types whose name equals that group. For example, with
                    // selected group "A" it returns every type in group "A" plus a type named "A"
                    // that has no group. Distinct keeps each name once.
                    List<string> list =
                        Session.Query<PrinterType>()
                            // A type stored without a group is its own group, named after itself.
                            .Where(p => p.PrinterGroup.Equals(_printerType.PrinterGroup)
                                || ((p.PrinterGroup == null || p.PrinterGroup == "") && p.Name == _printerType.PrinterGroup))
                            .Select(p => p.Name)
                            .Distinct()
                            .ToList();
                    // Doing insertion on Array instead of setting the property directly to avoid update propagation for the filter 
                    this.GroupPrinterTypes = new List<string>(list.Count);
                    // The GroupPrinterTypes notification fires when the empty list is assigned;
                    // the names are added afterwards with no further notification.
                    this.GroupPrinterTypes.AddRange(list);
                }
                else
                {
                    // Clearing the printer type sets the group list to null, not to an empty list.
                    this.GroupPrinterTypes = null;
                }
                OnPropertyChanged("PrinterType");
            }
        }

        private List<string> _groupPrinterTypes;
        /// <summary>
        /// Selected group of printers
        /// </summary>
        public List<string> GroupPrinterTypes
        {
            get { return _groupPrinterTypes; }
            set
            {
                if (_groupPrinterTypes == value)
                    return;
                _groupPrinterTypes = value;
                OnPropertyChanged("GroupPrinterTypes");
            }
        }

        private MediaType _mediaType;
        /// <summary>
        /// Selected Media Type
        /// </summary>
        public MediaType MediaType
        {
            get { return _mediaType; }
            set
            {
                if (value == _mediaType)
                    return;
                _mediaType = value;
                OnPropertyChanged("MediaType");
            }
        }
        private ShowFormatOptions _showFormatOptions;
        public ShowFormatOptions ShowFormatOptions
        {
            get { return _showFormatOptions; }
            set
            {
                if (value == _showFormatOptions)
                    return;
                _showFormatOptions = value;
                OnPropertyChanged("ShowFormatOptions");
            }
        }

        /// <summary>
        /// Keeps the event's backing field, and with it the subscribers, out of binary
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when there are no subscribers; virtual so subclasses can change how
        /// notifications are raised.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
