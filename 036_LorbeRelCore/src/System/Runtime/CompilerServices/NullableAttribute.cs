#pragma warning disable

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Records the nullable annotations of a member's type, one flag per type position, reading
    /// left to right.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.GenericParameter |
        AttributeTargets.Parameter |
        AttributeTargets.Property |
        AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        // Stores the valid values for the nullability flag from left to right.
        // If the flag is the same for each location, it is stored without an array.
        public readonly byte[] NullableFlags;

        /// <summary>
        /// Initializes the attribute with the same value to each location
        /// </summary>
        public NullableAttribute(byte val)
        {
            // A single value is still stored as a one-element array, so readers always index
            // NullableFlags.
            NullableFlags = new byte[] {val};
        }

        /// <summary>
        /// Initializes the attribute with an array of the values of various locations
        /// </summary>
        public NullableAttribute(byte[] val)
        {
            // The array is stored as passed, not copied, so the caller must not change it
            // afterwards.
            NullableFlags = val;
        }
    }
}
