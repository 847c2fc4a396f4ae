namespace BrilaRix.ViewModel
{
    /// <summary>
    /// Smart import: the data column chosen for one placeholder of the template.
    /// </summary>
    public class PlaceholderMapping
    {
        public string PlaceholderTitle { get; set; }

        public string PlaceholderDescriptor { get; set; }

        public string SelectedColumn { get; set; }
    }
}
