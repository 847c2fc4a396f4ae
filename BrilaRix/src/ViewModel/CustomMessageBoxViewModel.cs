/*
 * Holds a message string passed at construction and exposes it as Message.
 */
using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
    [POCOViewModel]
    public class CustomMessageBoxViewModel : AbstractViewModel
    {
        public string Message { get; set; }

        public CustomMessageBoxViewModel(string message)
        {
            this.Message = message;
        }
    }
}
