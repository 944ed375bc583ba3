/*
 * Async contract returning a device's public key, private key and hardware fingerprint as strings,
 * each cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.DedicatedServers;

public interface IDeviceIdentityProvider
{
    Task<string> GetPublicKey(CancellationToken ct);
    Task<string> GetPrivateKey(CancellationToken ct);
    Task<string> GetHardwareFingerprint(CancellationToken ct);
}
