/*
 * Handles a restart request message. It reports the notification click, marks the app busy, asks
 * the life-cycle manager to restart, and then clears the busy state on every path. A restart
 * failure is logged and not rethrown.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Logging;
using LorbeRel.Shared;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Application
{
    [System.Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public class AppRestartHandler : IHandle<AppRestartRequestMessage>
    {
        private readonly IEventFacade _eventFacade;
        private readonly ILifeCycleManager _lifeCycleManager;
        private static readonly Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();

        public AppRestartHandler(
            IEventFacade eventFacade,
            ILifeCycleManager lifeCycleManager)
        { 
            _eventFacade = eventFacade;
            _lifeCycleManager = lifeCycleManager;
            _eventFacade = eventFacade;
        }

        public async Task HandleAsync(AppRestartRequestMessage message, CancellationToken cancellationToken)
        {
            // The click report is not awaited; its task goes to SafeIgnore, and the restart goes
            // ahead at once.
            _eventFacade.Publish(new RestartAfterUpdateNotificationClicked(), CancellationToken.None).SafeIgnore();

            try
            {
                // Busy is set before Restart so the UI shows work in progress. The finally block
                // clears it even when Restart throws.
                await _eventFacade.PublishOnUIThreadAsync(new AppBusyChangedMessage(busy: true));
                await _lifeCycleManager.Restart();
            }
            catch (System.Exception e)
            {
                // Exceptions from the busy publish or from Restart are logged here and not
                // rethrown, so callers of HandleAsync do not see them.
                _log.Error("Failed to restart app.", e);
            }
            finally
            {
                await _eventFacade.PublishOnUIThreadAsync(new AppBusyChangedMessage(busy: false));
            }
        }
    }
}
