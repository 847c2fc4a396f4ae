// Stand-in for the DevExpress MVVM XAML schemas (DevExpress MVVM, not served here): maps the
// XAML namespace URIs the project's XAML uses to this assembly's namespaces. The services the
// XAML declares as dx:DialogService and dx:WindowedDocumentUIService live in DevExpress.Mvvm.UI,
// so the core URI also points there (the DevExpress.Xpf stand-in maps it to its controls).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI.Interactivity")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Mvvm.UI")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "dxmvvm")]
