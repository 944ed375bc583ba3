/*
 * JSON body that carries only the app user id, serialized as app_user_uid.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class RevokeSpecificTokenRequest
{
    public RevokeSpecificTokenRequest(string appUserId)
    {
        AppUserId = appUserId;
    }

    [JsonPropertyName("app_user_uid")] public string AppUserId { get; set; }
}
