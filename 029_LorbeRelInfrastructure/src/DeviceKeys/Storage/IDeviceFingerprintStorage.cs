/*
 * Declares async storage that saves and reads one device fingerprint string.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

public interface IDeviceFingerprintStorage
{
    Task Save(string fingerprint);

    Task<string> Get();
}
