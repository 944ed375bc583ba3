namespace System.Runtime.CompilerServices
{
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;

// This was copied on purpose from the Microsoft.CodeAnalysis library.

/// <summary>
/// Indicates that the compiler has emitted nullability information for the annotated method.
/// </summary>
[Embedded]
[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Delegate |
    AttributeTargets.Enum |
    AttributeTargets.Event |
    AttributeTargets.Field |
    AttributeTargets.GenericParameter |
    AttributeTargets.Interface |
    AttributeTargets.Method |
    AttributeTargets.Parameter |
    AttributeTargets.Property |
    AttributeTargets.ReturnValue |
    AttributeTargets.Struct,
    AllowMultiple = false,
    Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    /// <summary>
    /// The nullability of the annotated member.
    /// </summary>
    /// <remarks>
    /// The first byte indicates the nullabilty.
    /// 
    /// An array is necessary to handle recursively constructed types to indicate where
    /// nullability attribution for each component type occurs.
    ///
    /// The array is encoded in depth-first order, left to right (where types are concerned).
    /// For example, a dictionary type from string to (string, which could be null).
    /// 
    /// For example:
    /// 
    ///     Dictionary String (NonNull) (Nullable NonNull)
    ///     
    /// Would be:
    ///     
    ///     byte[] flags = {0, 2, 1}
    /// </remarks>
    public readonly byte[] NullableFlags;

    /// <summary>
    /// Construct the attribute with a value applied to every part of the class.
    /// </summary>
    /// <param name="value">
    /// The nullability to apply.
    /// </param>
    /// <remarks>
    /// 0 - oblivious, 1 - not annotated, 2 - annotated.
    /// </remarks>
    public NullableAttribute(byte value)
    {
        // A single-byte array applies one nullability value to every part of the annotated type.
        this.NullableFlags = new[] { value };
    }

    /// <summary>
    /// Construct the attribute with the specified nullablilty flags array.
    /// </summary>
    /// <param name="flags">
    /// Flag array for nullable reference types.
    /// </param>
    public NullableAttribute(byte[] flags)
    {
        // The array is stored as passed, without copying or validating its length or contents. A
        // null array is kept as null.
        this.NullableFlags = flags;
    }
}
}
