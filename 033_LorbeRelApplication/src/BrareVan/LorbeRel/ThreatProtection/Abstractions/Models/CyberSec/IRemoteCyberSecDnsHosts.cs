/*
 * Contract for getting a read-only list of address strings asynchronously; the one flag defaults
 * to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

public interface IRemoteCyberSecDnsHosts
{
    Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false);
}
