/*
 * Holds imported rows for editing and preselects the row at labelId; a null list or a labelId of
 * -1 leaves nothing selected, and any other labelId must be a valid index into the list.
 */
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using BrilaRix.Model;
using BrilaRix.Model.LabelNs;
using BrilaRix.Resources.Localization.Controls;
using BrilaRix.Resources.Localization.Messages;


namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class EditImportedTextBoxViewModel : AbstractViewModel
    {
        public virtual ObservableCollection<StringWrapper> Data { get; set; }
        public virtual StringWrapper SelectedData { get; set; }

        public EditImportedTextBoxViewModel(ObservableCollection<StringWrapper> data, int labelId)
        {
            Data = data;
            if(Data != null && labelId!=-1)
                SelectedData = Data[labelId];
        }

        
    }
}
