namespace BrilaRix.Model
{
    /// <summary>
    /// A format, printer type or media type marked System may be changed or deleted only in admin
    /// mode; any other may always be.
    /// </summary>
    public static class SystemEditableExtensions
    {
        public static bool IsSystemEditable(this Format format)
        {
            return !format.System || AppManager.Instance.AdminMode;
        }

        public static bool IsSystemEditable(this PrinterType printerType)
        {
            return !printerType.System || AppManager.Instance.AdminMode;
        }

        public static bool IsSystemEditable(this MediaType mediaType)
        {
            return !mediaType.System || AppManager.Instance.AdminMode;
        }
    }
}
