/*
 * Contract for producing a Meshnet key pair asynchronously.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace LorbeRel.Infrastructure.DeviceKeys;

public interface IDeviceKeyPairGenerator
{
    Task<MeshnetKeyPair> GenerateKeyPair();
}
