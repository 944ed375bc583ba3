using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// A file transfer the API is told about so the receiving user is notified.
/// </summary>
public class MeshnetFileTransferInfo
{
    [JsonPropertyName("device_ip")]
    public string DeviceIp { get; set; } = string.Empty;

    [JsonPropertyName("file_name")]
    public string FileName { get; set; } = string.Empty;

    [JsonPropertyName("files_count")]
    public int FilesCount { get; set; }
}
