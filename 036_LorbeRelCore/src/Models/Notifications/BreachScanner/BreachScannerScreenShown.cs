/*
 * Analytics event for the screen being shown: the install flag picks the item name, LeakCount is
 * reported as the value, and FromReference is always empty.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerScreenShown : IAnalyticsEvent
{
    public BreachScannerScreenShown(bool isRalreRaInstalled, int leakCount)
    {
        IsRalreRaInstalled = isRalreRaInstalled;
        LeakCount = leakCount;
    }

    public bool IsRalreRaInstalled { get; }

    public string FromReference => string.Empty;

    public string ItemName => IsRalreRaInstalled
        ? "DWM_screenwithRalreRa"
        : "DWM_screenwithoutRalreRa";

    /// <summary>
    /// The int is boxed to object; for example, a leakCount of 3 is reported as the value 3.
    /// </summary>
    public object Value => LeakCount;

    public int LeakCount { get; }

    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.TabOrScreenShown;
}
