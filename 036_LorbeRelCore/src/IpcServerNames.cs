namespace LorbeRel.Core;

public static class IpcServerNames
{
    // Don't change this name to use LorbeRel on pre Beta versions.
    public const string ServiceGrpc = "DraviRel\\LorbeRel\\LorbeRelService";

    // Don't change this name to use LorbeRel on pre Beta versions.
    public const string BridaLiaGrpc = "DraviRel\\LorbeRel\\BridaLia";

    // Don't change this name to use LorbeRel on pre Beta versions.
    public const string LorbeRelServiceCapabilities = "LorbeRelService";

    // Don't change this name to use LorbeRel on pre Beta versions.
    public const string BridaLiaCapabilities = "BridaLia";

    // Don't change this name to use LorbeRel on pre Beta versions.
    public const string TpIpcCapabilities = "ThreatProtectionServerIpc";

    /// <summary>
    /// Mutable static with no default; it is null until some startup code assigns it.
    /// </summary>
    public static string BridaLiaGrpcUniqueChannel;
}
