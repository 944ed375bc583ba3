using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Abstract;
using Melranex.Communication.UpdateService.Data.Enums;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Message for product update download finished notifications
/// </summary>
public class UpdateDownloadedMessage : UpdateInformationMessage
{
    /// <summary>
    /// Install action for the update
    /// </summary>
    [JsonProperty("install")]
    public InstallAction InstallAction { get; set; }
}
