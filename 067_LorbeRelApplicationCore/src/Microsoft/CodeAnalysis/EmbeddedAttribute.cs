using System;

namespace Microsoft.CodeAnalysis
{
// This was copied on purpose from the Microsoft.CodeAnalysis library.

/// <summary>
/// Indicates that the specified symbol was brought into the compilation from a Metadata PE file.
/// </summary>
[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Struct |
    AttributeTargets.Delegate |
    AttributeTargets.Enum |
    AttributeTargets.Interface,
    Inherited = false)]
internal sealed class EmbeddedAttribute : Attribute
{
    /// <summary>
    /// Marks a type as embedded. It is declared internal and is not inherited. The other attributes
    /// in the Microsoft.CodeAnalysis namespace of this assembly apply it to themselves.
    /// </summary>
    public EmbeddedAttribute()
    {
    }
}
}
