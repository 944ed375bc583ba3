namespace ThreatProtection.Contracts;

/// <summary>
/// Marks a setting the service cannot start without.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class RequiredAtStartupAttribute : Attribute
{
}
