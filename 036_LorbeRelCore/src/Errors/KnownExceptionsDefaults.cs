namespace LorbeRel.Core.Errors;

/// <summary>
/// Built-in ignore lists used when remote config gives none or an unreadable one.
/// </summary>
public static class KnownExceptionsDefaults
{
    public static KnownExceptions[] DefaultIgnoredKnownExceptions => KnownExceptionsExtensions.DefaultIgnoredExceptions;

    /// <summary>
    /// No exception type names are ignored by default.
    /// </summary>
    public static readonly string[] DefaultIgnoredExceptionTypes = [];
}
