namespace BrilaRix.Model.Mapping
{
    /// <summary>
    /// Column lengths of the catalogue tables; the text columns take any length.
    /// </summary>
    public static class ExtendedModel
    {
        public const int MEDIA_TYPE_NAME_MAX_LENGTH = 255;
        public const int MEDIA_TYPE_ICON_NAME_MAX_LENGTH = 255;
        public const int MEDIA_TYPE_ICON_MAX_LENGTH = int.MaxValue;
        public const int PRINTER_TYPE_NAME_MAX_LENGTH = 255;
        public const int PRINTER_TYPE_GROUP_MAX_LENGTH = 255;
        public const int PRINTER_TYPE_ICON_NAME_MAX_LENGTH = 255;
        public const int PRINTER_TYPE_ICON_MAX_LENGTH = int.MaxValue;
        public const int PRINTER_TYPE_DISABLED_ACTIONS_MAX_LENGTH = int.MaxValue;
    }
}
