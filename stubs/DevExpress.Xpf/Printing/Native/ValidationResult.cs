// Stand-in for the DevExpress WPF printing library's validation result
// (DevExpress.Xpf.Printing.Native, not served here): whether a check passed, and its message.
namespace DevExpress.Xpf.Printing.Native
{
    public class ValidationResult
    {
        public ValidationResult(bool isValid, string errorMessage)
        {
            IsValid = isValid;
            ErrorMessage = errorMessage;
        }

        public bool IsValid { get; }
        public string ErrorMessage { get; }
    }
}
