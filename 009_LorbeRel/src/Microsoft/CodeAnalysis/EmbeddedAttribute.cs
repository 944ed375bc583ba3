/*
 * Declares an empty, sealed, internal attribute type in the Microsoft.CodeAnalysis namespace.
 */
using System;

#nullable enable

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : System.Attribute;
