/*
 * Adds a clear action to a breach entry: ClearBreach publishes a clear request carrying the
 * entry's SourceID through the event facade, without awaiting it and with no cancellation.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using System.Threading;
using LorbeRel.Core.Models.BreachScanner;

namespace LorbeRel.Application.ViewModels.BreachScanner;

public class BreachScannerBreachInteractive : BreachScannerBreach
{
    private readonly IEventFacade _eventFacade;

    public BreachScannerBreachInteractive(
        IEventFacade eventFacade,
        BreachScannerBreaches breach)
        :base(breach)
    {
        _eventFacade = eventFacade;
    }

    public virtual void ClearBreach()
    {
        _eventFacade.PublishAndForget(new BreachScannerClearRequested(SourceID), CancellationToken.None);
    }
}
