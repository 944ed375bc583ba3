#pragma warning disable
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One flag per type position; a single-element array applies that flag to every position.
        /// </summary>
        public readonly byte[] NullableFlags;

        // Constructs a NullableAttribute with a single value.
        public NullableAttribute(byte Flag)
        {
            // Single-flag form is stored as a one-element array so readers always index an array.
            NullableFlags = new byte[] { Flag };
        }

        // Constructs a NullableAttribute with an array that must contain at least one value.
        public NullableAttribute(byte[] Flags)
        {
            // The caller's array is kept as given, not copied.
            NullableFlags = Flags;
        }
    }
}
