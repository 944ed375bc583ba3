/*
 * Defines an attribute holding a byte array of nullability flags for the class, field, parameter,
 * property, return value, event or generic parameter it marks.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    public NullableAttribute(byte c)
    {
        // The single-byte form is wrapped in a one-element array, so both constructors store their
        // flags in the same array field.
        NullableFlags = new[] { c };
    }

    public NullableAttribute(byte[] c)
    {
        NullableFlags = c;
    }
}
