using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

/// <summary>
/// The DNS servers that filter threats, from the remote list or the fallback when it fails.
/// </summary>
public interface ICyberSecDnsHostsWithFallback
{
    Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false);
}
