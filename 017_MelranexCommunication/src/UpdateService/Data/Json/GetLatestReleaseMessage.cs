using Newtonsoft.Json;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Get latest available release request data message
/// </summary>
public class GetLatestReleaseMessage : JsonMessage
{
    /// <summary>
    /// Product name
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// Update channel
    /// </summary>
    [JsonProperty("channel")]
    public string Channel { get; set; }
}
