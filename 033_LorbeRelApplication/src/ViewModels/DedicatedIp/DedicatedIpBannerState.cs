namespace LorbeRel.Application.ViewModels.DedicatedIp;

/// <summary>
/// Which dedicated IP banner to show.
/// </summary>
public enum DedicatedIpBannerState
{
    /// <summary>
    /// Banner should be hidden
    /// </summary>
    Hidden,

    /// <summary>
    /// Banner should display setup information if the user has at least one dedicated IP, otherwise it should
    /// display an upsell banner.
    /// </summary>
    ShowUpsell,

    /// <summary>
    /// Banner should display setup information
    /// </summary>
    ShowSetup,

    // Members the application's callers use
    ShowServiceDetails
}
