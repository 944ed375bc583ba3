using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

/// <summary>User has request to clear BreachScanner leaks.</summary>
public sealed class BreachScannerClearRequested : IEvent, INotification
{
    /// <summary>The source ID of the leak request and a separate analytics item.</summary>
    public int SourceID { get; }

    /// <summary>
    /// Stores whatever ID it is given; no range check, so zero and negative IDs pass through.
    /// </summary>
    public BreachScannerClearRequested(int sourceID)
    {
        SourceID = sourceID;
    }
}
