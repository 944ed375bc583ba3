/*
 * Adds a clear action to a breach row: ClearBreach publishes a clear request with the row's
 * SourceID through the event facade and does not await it.
 */
namespace LorbeRel.Application.Core.ViewModels.BreachScanner;

using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Shared;

public class BreachScannerBreachInteractive : BreachScannerBreach
{
    private readonly IEventFacade _eventFacade;

    public BreachScannerBreachInteractive(IEventFacade eventFacade, BreachScannerBreaches breach)
        : base(breach)
    {
        _eventFacade = eventFacade;
    }

    public virtual void ClearBreach()
    {
        _eventFacade.Publish(new BreachScannerClearRequested(SourceID)).SafeDiscard();
    }
}
