using DevExpress.Mvvm.DataAnnotations;
using BrilaRix.Model;

namespace BrilaRix.Features.Placeholders
{
    /// <summary>
    /// The add/edit placeholder dialog: title and descriptor, starting from the given placeholder.
    /// </summary>
    [POCOViewModel]
    public class EditPlaceholderDialogViewModel
    {
        public virtual string Title { get; set; }

        public virtual string Descriptor { get; set; }

        public EditPlaceholderDialogViewModel(PlaceholderData item)
        {
            Title = item.Title;
            Descriptor = item.Descriptor;
        }
    }
}
