namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The CyberSec DNS servers from the API, or from the fallback list when the API gives none.
/// </summary>
public interface ICyberSecDnsHostsWithFallback : IDnsHosts
{
}
