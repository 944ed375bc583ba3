namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

/// <summary>
/// A timed step of a connection attempt, as the service reports it in the connection context.
/// None is no step and is left out of the time-to-connect log.
/// </summary>
public enum ConnectionStep
{
    None = 0
}
