using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// The center registers itself with the update service.
/// </summary>
public class BrareVanCenterRegistrationMessage : SessionMessage
{
}
