using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;

/// <summary>
/// The center asks the update service to install an extension.
/// </summary>
public class InstallExtensionMessage : SessionMessage
{
}
