using Newtonsoft.Json;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Product regsitration data message
/// </summary>
public class ProductRegistrationMessage: JsonMessage
{
    /// <summary>
    /// Product id
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }
    /// <summary>
    /// Product install location
    /// </summary>
    [JsonProperty("install_location")]
    public string InstallLocation { get; set; }
    /// <summary>
    /// Product version
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
    /// <summary>
    /// Product rss feed url
    /// </summary>
    [JsonProperty("feed_url")]
    public string FeedUrl { get; set; }
    /// <summary>
    /// Product update channel
    /// </summary>
    [JsonProperty("channel")]
    public string Channel { get; set; }
    /// <summary>
    /// Product polling interval
    /// </summary>
    [JsonProperty("poll_interval")]
    public ulong PollInterval { get; set; }
    /// <summary>
    /// Back groung update enabled or not
    /// </summary>
    [JsonProperty("bg_update")]
    public bool? BackgroundUpdate { get; set; }
    /// <summary>
    /// Product save local path
    /// </summary>
    [JsonProperty("download_path")]
    public string DownloadSavePath { get; set; }
}
