namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The DNS servers that block threats (CyberSec), as last loaded.
/// </summary>
public interface ICyberSecDnsHosts : IDnsHosts
{
}
