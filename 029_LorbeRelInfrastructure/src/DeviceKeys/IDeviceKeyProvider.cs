/*
 * Async contract managing per-user meshnet key pairs: it can generate them, read either key, check
 * for valid keys, and delete them. The fingerprint and delete methods take no user ID.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace LorbeRel.Infrastructure.DeviceKeys;

public interface IDeviceKeyProvider
{
    Task<MeshnetKeyPair> GenerateKeys(int userId);
    Task<string> GetPrivateKey(int userId);
    Task<string> GetPublicKey(int userId);
    Task<string> GetHardwareFingerprint();
    Task DeleteKeys();
    Task<bool> ValidKeysExists(int userId);
}
