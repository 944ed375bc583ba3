using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// A meshnet invitation as the API lists it (sent or received).
/// </summary>
public class MeshnetInvitationMap
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;

    [JsonPropertyName("token")]
    public string Token { get; set; } = string.Empty;

    [JsonPropertyName("expires_at")]
    public string ExpiresAt { get; set; } = string.Empty;

    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;
}
