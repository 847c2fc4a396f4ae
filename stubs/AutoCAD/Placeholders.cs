// Stand-in for the AutoCAD .NET API namespaces Autodesk.AutoCAD.Colors and
// Autodesk.AutoCAD.Internal: the add-in imports them (RegistryManager, CADDataLoaderSelection)
// but calls none of their members, so each holds one empty type for its using to resolve.
namespace Autodesk.AutoCAD.Colors
{
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.AutoCAD.Internal
{
    internal static class NamespacePlaceholder { }
}
