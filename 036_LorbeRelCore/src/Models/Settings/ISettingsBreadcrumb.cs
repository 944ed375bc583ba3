namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// A settings screen reachable from the settings breadcrumbs.
/// </summary>
public interface ISettingsBreadcrumb
{
    /// <summary>
    /// The screen's name in analytics events.
    /// </summary>
    string AnalyticsItemName { get; }
}
