namespace BrilaRix.Converters
{
    /// <summary>
    /// A safety sign's header (DANGER, WARNING, ...) by its name: the image
    /// Resources/Images/Safety/Headers/{name}.png of the program; null when there is none.
    /// </summary>
    public class SafetyHeaderConverter : SafetyImageConverter
    {
        protected override string Folder => "Headers";
    }
}
