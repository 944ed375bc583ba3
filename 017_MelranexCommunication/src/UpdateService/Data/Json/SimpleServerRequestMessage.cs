using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Simple server request message
/// </summary>
public class SimpleServerRequestMessage: SessionMessage
{
}
