/*
 * Subscription record deserialized with System.Text.Json from snake_case keys. When email or
 * verification_status is missing, the initializers leave an empty string and NotAssigned; an
 * explicit JSON null for verification_status still yields null, and missing dates stay at
 * DateTime.MinValue or null.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public class DarkWebMonitorSubscriptionCoreModel
{
    [JsonPropertyName("id")]
    public int ID { get; set; }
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
    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;
    [JsonPropertyName("verification_status")]
    public DarkWebMonitorSubscriptionVerificationStatusContract? VerificationStatusContract { get; set; } = DarkWebMonitorSubscriptionVerificationStatusContract.NotAssigned;
}
