/*
 * Declares an empty internal sealed Microsoft.CodeAnalysis.EmbeddedAttribute, which the C#
 * compiler recognizes on embedded types.
 */
#pragma warning disable

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
