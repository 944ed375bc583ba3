/*
 * Supplies the cyber-security feature's hosts asynchronously as strings, and the token can cancel
 * the fetch.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.CyberSec;

public interface ICyberSecHostsProvider
{
    Task<string[]> GetCyberSecHosts(CancellationToken token);
}
