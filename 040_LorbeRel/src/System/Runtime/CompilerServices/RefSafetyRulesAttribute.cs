namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed class RefSafetyRulesAttribute : Attribute
{
    public readonly int Version;

    /// <summary>
    /// Initializes an instance of <see cref="RefSafetyRulesAttribute"/>.
    /// </summary>
    public RefSafetyRulesAttribute(int c)
    {
        // Version is stored as given, with no range check.
        Version = c;
    }
}
