using System;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

/// <summary>
/// A device UUID together with the user it was registered for.
/// </summary>
public record UserLinkedDeviceUuid(int UserId, Guid DeviceUuid);
