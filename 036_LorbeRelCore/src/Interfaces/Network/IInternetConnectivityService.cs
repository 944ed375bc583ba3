/*
 * Async checks for general internet access and for the Melranex API; SetCurrentQaStatus takes a
 * nullable bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Network;

public interface IInternetConnectivityService
{
    Task<bool> GetConnectionStatus(CancellationToken ct = default);
    void SetCurrentQaStatus(bool? value);
    Task<bool> GetMelranexApiStatus(CancellationToken ct);
}
