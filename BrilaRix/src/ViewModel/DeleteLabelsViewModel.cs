/*
 * Holds one message string for a delete-labels confirmation, set once by the constructor.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class DeleteLabelsViewModel
  {
    public virtual string Message { get; set; }

    public DeleteLabelsViewModel(string message)
    {
      Message = message;
    }
  }
}
