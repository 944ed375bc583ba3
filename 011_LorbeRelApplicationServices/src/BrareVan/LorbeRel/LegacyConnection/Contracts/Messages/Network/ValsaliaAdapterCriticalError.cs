namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Messages.Network;

/// <summary>
/// The service reports that the tunnel adapter failed beyond recovery.
/// </summary>
public sealed class ValsaliaAdapterCriticalError
{
}
