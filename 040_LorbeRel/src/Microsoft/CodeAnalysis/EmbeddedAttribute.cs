/*
 * Declares an internal marker attribute with no members, usable once per class.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Microsoft.CodeAnalysis
{
    [System.AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
