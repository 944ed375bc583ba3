/*
 * Defines a dark web monitor subscription twice: as an immutable domain record and as a mutable
 * contract class. JsonPropertyName attributes fix the contract's snake_case JSON names.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public sealed record DarkWebMonitorSubscription(
    int Id,
    string Email,
    bool IsEnabled,
    DarkWebMonitorSubscriptionVerificationStatus? VerificationStatus);

public class DarkWebMonitorSubscriptionContract
{
    /// <summary>
    /// The JSON name "id" is bound here, so renaming the C# property leaves the JSON format
    /// unchanged.
    /// </summary>
    [JsonPropertyName("id")]
    public int ID { get; set; }

    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;

    [JsonPropertyName("created_at")]
    public DateTime CreatedDate { get; set; }

    [JsonPropertyName("updated_at")]
    public DateTime UpdateDate { get; set; }

    [JsonPropertyName("last_modified_at")]
    public DateTime? LastModifiedDate { get; set; }

    [JsonPropertyName("last_sync_at")]
    public DateTime? LastSyncDate { get; set; }

    [JsonPropertyName("user_id")]
    public int UserID { get; set; }

    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    [JsonPropertyName("verification_status")]
    public DarkWebMonitorSubscriptionVerificationStatusContract? VerificationStatusContract { get; set; } =
        DarkWebMonitorSubscriptionVerificationStatusContract.NotAssigned;
}
