// Stand-in for DevExpress.Mvvm.DataAnnotations' POCO attributes (DevExpress MVVM, not served here).
using System;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>
    /// Marks a class meant to be created through ViewModelSource.Create. The class works the same
    /// without it; it documents the intent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class POCOViewModelAttribute : Attribute
    {
    }

    /// <summary>
    /// On a virtual get-only property of a service interface type: the POCO view model overrides
    /// the getter to return the service registered under <see cref="Key"/> (or, without a key, the
    /// service of the property's type), searched as <see cref="SearchMode"/> says.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class ServicePropertyAttribute : Attribute
    {
        public string Key { get; set; }
        public ServiceSearchMode SearchMode { get; set; }
    }
}
