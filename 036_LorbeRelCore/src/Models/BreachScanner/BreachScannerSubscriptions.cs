/*
 * JSON-mapped subscription record. The nullable dates and status accept JSON nulls, while Email
 * and VerificationStatus keep their initial values when their properties are absent from the
 * payload.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.BreachScanner;

public class BreachScannerSubscriptions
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

    /// <summary>
    /// Starts as NotAssigned; only an explicit JSON null makes it null, while a missing property
    /// leaves NotAssigned in place.
    /// </summary>
    [JsonPropertyName("verification_status")]
    public VerificationStatus? VerificationStatus { get; set; } = Models.BreachScanner.VerificationStatus.NotAssigned;
}
