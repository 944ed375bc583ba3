namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

/// <summary>
/// Asks the service for the contexts of its recent connection attempts, for crash reports.
/// </summary>
public readonly record struct ConnectionFlowContextDumpRequest;
