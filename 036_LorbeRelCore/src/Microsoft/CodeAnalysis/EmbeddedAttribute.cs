/*
 * Internal marker attribute with no members, declared in the Microsoft.CodeAnalysis namespace.
 */
#nullable enable

using System;

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : Attribute
{
    public EmbeddedAttribute() { }
}
