/*
 * Contract for getting an array of host strings asynchronously, with a token that allows the
 * caller to cancel.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

public interface IFallbackCyberSecHostsProvider
{
    Task<string[]> GetCyberSecHosts(CancellationToken token);
}
