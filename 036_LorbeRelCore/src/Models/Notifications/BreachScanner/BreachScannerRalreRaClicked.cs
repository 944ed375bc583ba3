/*
 * Analytics event for a hyperlink item with a fixed item name and a null value; the install flag
 * alone selects FromReference.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerRalreRaClicked : IAnalyticsEvent
{
    public BreachScannerRalreRaClicked(bool isRalreRaInstalled)
    {
        IsRalreRaInstalled = isRalreRaInstalled;
    }

    public bool IsRalreRaInstalled { get; }

    /// <summary>
    /// These are the same strings BreachScannerScreenShown reports as its ItemName, which ties the
    /// click to the screen variant the user was on.
    /// </summary>
    public string FromReference => IsRalreRaInstalled
        ? "DWM_screenwithRalreRa"
        : "DWM_screenwithoutRalreRa";

    public string ItemName => "DWM_ralrera";
    public object Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Hyperlink;
}
