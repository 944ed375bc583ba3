/*
 * JSON body for an opt-in, keyed by app user id. The constructor fixes the platform id, and the
 * PNS id and token may stay null.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class OptInRequest
{
    public OptInRequest(string appUserId)
    {
        AppUserId = appUserId;
        PlatformId = "200";
    }

    [JsonPropertyName("app_user_uid")]
    public string AppUserId { get; set; }

    [JsonPropertyName("platform_id")]
    public string PlatformId { get; set; }

    [JsonPropertyName("pns_id")]
    public string? PnsId { get; set; }

    [JsonPropertyName("pns_token")]
    public string? PnsToken { get; set; }
}
