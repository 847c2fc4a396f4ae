using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;
using BrilaRix.Model.LabelEditor;
using BrilaRix.Model.LabelNs;
using BrilaRix.Runtime.Utils;
using Settings = BrilaRix.Properties.Settings;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The date-item dialog: a new date item showing now in the date format of the options; the
    /// dialog offers the current culture's date and time patterns.
    /// </summary>
    [POCOViewModel]
    public class DateItemViewModel : AbstractAddObjectViewModel<DateItem>, INotifyPropertyChanged
    {
        public ICollection<string> DateTimeFormats { get; set; }

        public EditorState EditorState { get; set; }

        public DateItemViewModel(Unit unit, Format format, EditLockMode editLockMode, EditorState editorState) : base(unit, format, editLockMode)
        {
            EditorState = editorState;
            DateTimeFormats = DateTimeUtils.Instance().AvailableDateTimeFormats();
            ManagedObject.Date = DateTime.Now;
            ManagedObject.Format = Settings.Default.DateFormat;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
