/*
 * JSON shape of opt-in data: an endpoint URI, credentials and an expiry value, mapped to
 * snake_case names. The null-forgiving defaults expect deserialization to fill them.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class OptInData
{
    [JsonPropertyName("endpoint")]
    public Uri Endpoint { get; set; } = null!;

    [JsonPropertyName("username")]
    public string UserName { get; set; } = null!;

    [JsonPropertyName("password")]
    public string Password { get; set; } = null!;

    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }
}
