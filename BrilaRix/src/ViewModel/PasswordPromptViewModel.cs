/*
 * Keeps the expected project password and the user's entry as bindable properties. No comparison
 * between them happens here.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class PasswordPromptViewModel
  {
    public virtual string EnteredPassword { get; set; }

    public virtual string ProjectPassword { get; set; }

    public PasswordPromptViewModel(string password)
    {
      ProjectPassword = password;
    }
  }
}
