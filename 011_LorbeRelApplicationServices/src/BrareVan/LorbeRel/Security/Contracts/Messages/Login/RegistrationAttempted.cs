namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// A registration was submitted.
/// </summary>
public sealed class RegistrationAttempted : TimestampedAuthEvent
{
}
