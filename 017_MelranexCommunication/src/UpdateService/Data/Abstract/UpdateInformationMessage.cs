using Newtonsoft.Json;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Abstract;

/// <summary>
/// Messages for product update notifications
/// </summary>
public abstract class UpdateInformationMessage : SessionMessage
{
    /// <summary>
    /// Version of the new update
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
    
    /// <summary>
    /// Path of the new update on the file system
    /// </summary>
    [JsonProperty("path")]
    public string Path { get; set; }
    
    /// <summary>
    /// Update title
    /// </summary>
    [JsonProperty("title")]
    public string Title { get; set; }
    
    /// <summary>
    /// Update description
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }
}
