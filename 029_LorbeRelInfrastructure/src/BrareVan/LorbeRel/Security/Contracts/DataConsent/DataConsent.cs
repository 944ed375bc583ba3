namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// What the user agreed to share.
/// </summary>
public sealed record DataConsent(bool AnalyticsAllowed)
{
    public bool AllowsAnalytics() => AnalyticsAllowed;
}
