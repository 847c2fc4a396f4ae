/*
 * Declares an empty, sealed marker attribute visible only inside this assembly.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
