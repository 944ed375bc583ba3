using Newtonsoft.Json;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Check for product updates data message
/// </summary>
public class CheckForProductUpdatesMessage: JsonMessage
{
    /// <summary>
    /// Product name
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
    /// <summary>
    /// Product version
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
    /// <summary>
    /// Product update channel
    /// </summary>
    [JsonProperty("channel")]
    public string Channel { get; set; }
    /// <summary>
    /// Is manual update check
    /// </summary>
    [JsonProperty("is_manual")]
    public bool IsManual { get; set; }
}
