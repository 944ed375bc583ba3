namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
internal sealed class NullableContextAttribute : Attribute
{
    /// <summary>
    /// Internal representation of the flag's value that was passed to the attribute's constructor.
    /// </summary>
    public readonly byte Flag;

    /// <summary>
    /// Intializes the attribute with a single <paramref name="c"/> value indicating the default nullability context for the member it's applied to.
    /// </summary>
    public NullableContextAttribute(byte c)
    {
        // Flag is readonly, so the value set here is fixed for the attribute's lifetime.
        Flag = c;
    }
}
