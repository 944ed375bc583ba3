namespace BrareVan.LorbeRel.Audit.Calculation;

/// <summary>
/// Asks the service for the daily session durations.
/// </summary>
public sealed class AuditCalculationsRequest
{
}
