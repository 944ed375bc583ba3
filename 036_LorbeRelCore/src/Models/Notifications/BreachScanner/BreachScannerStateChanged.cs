/*
 * IEvent carrying one Enabled flag set at construction, with no other data.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.BreachScanner;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerStateChanged : IEvent
{
    public BreachScannerStateChanged(bool enabled)
    {
        Enabled = enabled;
    }

    public bool Enabled { get; }
}
