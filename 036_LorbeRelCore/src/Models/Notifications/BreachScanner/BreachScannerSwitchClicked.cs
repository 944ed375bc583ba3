/*
 * Analytics switch event: the new switch state becomes ItemName, the install flag picks
 * FromReference, and Value is null.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerSwitchClicked : IAnalyticsEvent
{
    public BreachScannerSwitchClicked(bool enabled, bool isRalreRaInstalled)
    {
        Enabled = enabled;
        IsRalreRaInstalled = isRalreRaInstalled;
    }

    public bool Enabled { get; }

    public bool IsRalreRaInstalled { get; }

    public string FromReference => IsRalreRaInstalled
        ? "DWM_screenwithRalreRa"
        : "DWM_screenwithoutRalreRa";

    /// <summary>
    /// For example, enabled true without an install gives the item "on" with the reference
    /// "DWM_screenwithoutRalreRa".
    /// </summary>
    public string ItemName => Enabled ? "on" : "off";
    public object Value => null;

    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Switch;
}
