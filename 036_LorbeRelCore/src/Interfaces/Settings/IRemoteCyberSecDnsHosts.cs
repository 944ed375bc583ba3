namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The CyberSec DNS servers the API gives.
/// </summary>
public interface IRemoteCyberSecDnsHosts : IDnsHosts
{
}
