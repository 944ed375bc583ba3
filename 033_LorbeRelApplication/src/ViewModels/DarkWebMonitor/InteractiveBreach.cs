/*
 * Adds an archive action to a breach row. The click publishes a DarkWebMonitorClearRequested
 * carrying this breach's SourceID and SubscriptionID.
 */
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Models;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications.DarkWebMonitor;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    public class InteractiveBreach : Breach
    {
        private readonly IEventFacade _eventFacade;

        public InteractiveBreach(IEventFacade eventFacade, DarkWebMonitorBreach breach) : base(breach)
        {
            _eventFacade = eventFacade;
        }

        public virtual async Task OnMoveToArchiveClick()
        {
            // The publish is awaited through SafeDiscard, so the click handler completes when that
            // task does.
            await _eventFacade.PublishAsync(new DarkWebMonitorClearRequested(SourceID, SubscriptionID)).SafeDiscard();
        }
    }
}
