using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

/// <summary>
/// A device key pair together with the user it was generated for.
/// </summary>
public record UserLinkedDeviceKeyPair(int UserId, MeshnetKeyPair KeyPair);
