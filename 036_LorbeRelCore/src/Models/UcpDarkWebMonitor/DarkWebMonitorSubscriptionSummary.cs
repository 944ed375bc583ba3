/*
 * Describes the dark web monitor summary twice. Contract classes mirror the nested JSON, where
 * subscriptions.email holds the email counts. DarkWebMonitorSummary holds the same counts
 * flattened into one immutable record. Only UserID, PrimaryEmail and MonitoredEmails are required
 * when building the record; the other counts default to zero.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public class DarkWebMonitorSubscriptionSummaryContract
{
    [JsonPropertyName("user_id")]
    public int UserID { get; set; }

    [JsonPropertyName("primary_email")]
    public string PrimaryEmail { get; set; } = string.Empty;

    [JsonPropertyName("last_sync_at")]
    public DateTime? LastSyncDate { get; set; }

    /// <summary>
    /// This has no initializer, so it stays null when subscriptions is absent from the JSON; Email
    /// below does the same when email is absent.
    /// </summary>
    [JsonPropertyName("subscriptions")]
    public DarkWebSubscriptionSummarySubscriptionsContract Subscriptions { get; set; }

    [JsonPropertyName("total_unresolved_breaches")]
    public int TotalUnresolvedBreaches { get; set; }
}

public sealed record DarkWebMonitorSummary
{
    public required int UserID { get; init; }
    public required string PrimaryEmail { get; init; }
    public required int MonitoredEmails { get; init; }
    public int TotalEmails { get; init; }
    public int VerificationPendingEmails { get; init; }
    public int TotalBreaches { get; init; }
    public int TotalUnresolvedBreaches { get; init; }
}

public class DarkWebSubscriptionSummarySubscriptionsContract
{
    [JsonPropertyName("email")]
    public DarkWebSubscriptionSummarySubscriptionsEmailContract Email { get; set; }
}

public class DarkWebSubscriptionSummarySubscriptionsEmailContract
{
    [JsonPropertyName("total")]
    public int Total { get; set; }

    [JsonPropertyName("monitored")]
    public int Monitored { get; set; }

    [JsonPropertyName("verification_pending")]
    public int VerificationPending { get; set; }

    [JsonPropertyName("breaches")]
    public int Breaches { get; set; }
}
