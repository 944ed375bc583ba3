/*
 * Defines the command and query records handled by DeviceKeyRemoteHandler. It also defines
 * DeviceKeyType, whose instances compare by their KeyType string.
 */
using System;

namespace LorbeRel.Infrastructure.DeviceKeys.Remote;

public record struct GenerateDeviceKeys(int UserId);

/// <summary>
/// UserId defaults to 0 when omitted, and the fingerprint lookup never reads it.
/// </summary>
public record struct GetDeviceKey(DeviceKeyType DeviceKeyType, int UserId = 0);

public readonly record struct DeleteDeviceUuid;

public record struct SaveDeviceUuid(Guid DeviceUuid, int UserId);

public record struct GetDeviceUuid(int UserId);

/// <summary>
/// Its private constructor leaves the three static instances as the only non-default values.
/// </summary>
public readonly record struct DeviceKeyType
{
    public static DeviceKeyType Public = new("public");
    public static DeviceKeyType Private = new("private");
    public static DeviceKeyType Fingerprint = new("fingerprint");

    private DeviceKeyType(string keyType)
    {
        KeyType = keyType;
    }

    public string KeyType { get; init; } = default!;
}
