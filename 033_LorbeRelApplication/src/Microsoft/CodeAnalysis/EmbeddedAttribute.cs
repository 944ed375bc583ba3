using System;

namespace Microsoft.CodeAnalysis; // Roslyn requires this namespace

/// <summary>
/// Used by the compiler to mark embedded types.
/// </summary>
#pragma warning disable SA1648
internal sealed class EmbeddedAttribute : Attribute
{
}
#pragma warning restore SA1648
