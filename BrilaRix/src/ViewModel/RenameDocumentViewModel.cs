using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    /// <summary>
    /// The rename-document dialog: the new name, starting from the current one.
    /// </summary>
    [POCOViewModel]
    public class RenameDocumentViewModel
    {
        public virtual string DocumentName { get; set; }

        public RenameDocumentViewModel(string documentName)
        {
            DocumentName = documentName;
        }
    }
}
