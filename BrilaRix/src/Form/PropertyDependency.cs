namespace BrilaRix.Form
{
    /// <summary>
    /// A property that another property's values depend on.
    /// </summary>
    public class PropertyDependency
    {
        public PropertyDef Property { get; set; }
    }
}
