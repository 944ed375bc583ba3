namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Server groups as the analytics schema names them.
/// </summary>
public enum ServerGroup
{
    Undefined,
    Unknown,
    Standard,
    DoubleVPN,
    Onion,
    DedicatedIP,
    DedicatedServers,
    P2P,
    Obfuscated,
}
