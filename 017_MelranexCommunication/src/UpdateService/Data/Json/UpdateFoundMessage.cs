using Newtonsoft.Json;
using Melranex.Communication.UpdateService.Data.Abstract;
using Melranex.Communication.UpdateService.Data.Enums;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Message for product update found notifications
/// </summary>
public class UpdateFoundMessage : UpdateInformationMessage
{
    /// <summary>
    /// Update download action
    /// </summary>
    [JsonProperty("download")]
    public DownloadAction DownloadAction { get; set; }
}
