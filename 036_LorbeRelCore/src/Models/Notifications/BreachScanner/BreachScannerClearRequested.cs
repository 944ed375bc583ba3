/*
 * IEvent carrying one source ID, set once in the constructor and read-only afterwards.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner;

public sealed class BreachScannerClearRequested : IEvent
{
    public BreachScannerClearRequested(int sourceID)
    {
        SourceID = sourceID;
    }

    public int SourceID { get; }
}
