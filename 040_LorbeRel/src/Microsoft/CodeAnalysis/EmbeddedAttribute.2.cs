namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// This attribute acts as a marker to indicate to the compiler/analyzer that the containing type is part of a
    /// shared code file. This may be embedded into whatever type requires it, as it's "internal" visibility and
    /// lack of required external referneces or code make it a safe inclusion.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
