/*
 * IEvent carrying a single Enabled flag, fixed at construction, with no other data.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerAnalyticsContextUpdated : IEvent
{
    public BreachScannerAnalyticsContextUpdated(bool enabled)
    {
        Enabled = enabled;
    }

    public bool Enabled { get; }
}
