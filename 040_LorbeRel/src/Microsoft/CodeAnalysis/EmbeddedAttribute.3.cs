/*
 * Declares an empty internal marker attribute that carries no data.
 */
using System;

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : Attribute
{
}
