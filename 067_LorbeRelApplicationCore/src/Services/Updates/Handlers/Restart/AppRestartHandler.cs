/*
 * Turns the two restart-button messages into actions. An app restart awaits the life-cycle
 * manager's Restart, while a system reboot calls the restart service synchronously. Each path logs
 * before it acts.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Restart;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Restart
{
    public class AppRestartHandler : IHandle<AppRestartClickedMessage>, IHandle<SystemRestartClickedMessage>
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly ILifeCycleManager _lifeCycleManager;
        private readonly ISystemRestartService _systemRestartService;

        public AppRestartHandler(ILifeCycleManager lifeCycleManager, ISystemRestartService systemRestartService)
        {
            _lifeCycleManager = lifeCycleManager;
            _systemRestartService = systemRestartService;
        }

        public async Task HandleAsync(AppRestartClickedMessage message, CancellationToken cancellationToken)
        {
            _logger.Info("Restarting the app & service");
            // The handler finishes only when the task returned by Restart completes.
            await _lifeCycleManager.Restart();
        }

        public async Task HandleAsync(SystemRestartClickedMessage message, CancellationToken cancellationToken)
        {
            _logger.Info("Rebooting the system");

            // Restart is synchronous here; the awaited completed task only satisfies the async
            // signature.
            _systemRestartService.Restart();
            await Task.CompletedTask;
        }
    }
}
