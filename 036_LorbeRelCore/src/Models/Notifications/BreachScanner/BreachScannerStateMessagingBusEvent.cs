/*
 * MediatR notification that snapshots breach scanner state: an enabled flag, a leak count and the
 * IsRalreRaInstalled flag. The constructor stores the values unchecked, and all three are
 * read-only afterwards.
 */
using MediatR;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerStateMessagingBusEvent : INotification
{
    public bool Enabled { get; }
    public int LeakCount { get; }
    public bool IsRalreRaInstalled { get; }

    public BreachScannerStateMessagingBusEvent(bool enabled, int leakCount, bool isRalreRaInstalled)
    {
        Enabled = enabled;
        LeakCount = leakCount;
        IsRalreRaInstalled = isRalreRaInstalled;
    }
}
