/*
 * Subscription record mapped to snake_case JSON names, with nullable timestamps for the last
 * change and the last sync.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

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

    /// <summary>
    /// Starts as an empty string, so an email absent from the JSON reads as empty.
    /// </summary>
    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;

    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// A missing property keeps NotAssigned, while an explicit JSON null sets the property to null,
    /// since its type is nullable.
    /// </summary>
    [JsonPropertyName("verification_status")]
    public DarkWebMonitorSubscriptionVerificationStatusContract? VerificationStatusContract { get; set; }
        = DarkWebMonitorSubscriptionVerificationStatusContract.NotAssigned;
}
