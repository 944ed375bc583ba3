/*
 * Handles each CheckForUpdatesMessage it receives by choosing between the background updater
 * service and the legacy sandbox updater. When the feature flag enables the service, the service
 * is tried first and a true result ends the handling. A false result reports the service as not
 * responding and falls back. When the flag is off, the sandbox updater is used directly. The
 * requested channel goes unchanged to whichever updater runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Infrastructure.Windows.Updater;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.Updates
{
    [Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
    public class UpdateWithFallbackHandler : IHandle<CheckForUpdatesMessage>
    {
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private readonly ISandboxUpdater _sandboxUpdater;
        private readonly IUpdateServiceClientFacade _updateServiceClientFacade;

        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly IUpdateServiceStatusNotifier _updateServiceStatusNotifier;

        public UpdateWithFallbackHandler(
            ISandboxUpdater sandboxUpdater,
            IUpdateServiceClientFacade updateServiceClientFacade,
            IFeatureConfigFacade featureConfigFacade,
            IEventFacade eventFacade,
            IUpdateServiceStatusNotifier updateServiceStatusNotifier)
        {
            _sandboxUpdater = sandboxUpdater;
            _updateServiceClientFacade = updateServiceClientFacade;
            _featureConfigFacade = featureConfigFacade;
            _updateServiceStatusNotifier = updateServiceStatusNotifier;
            // This subscription routes the CheckForUpdatesMessage published by AppUpdateChecker
            // and InitialUpdateChecker to HandleAsync.
            eventFacade.Subscribe(this);
        }

        public async Task HandleAsync(CheckForUpdatesMessage message, CancellationToken cancellationToken)
        {
            _logger.Info("Check for updates manual action received. Checking for updates...");
            // The channel is logged only when it is set. A null or empty channel still goes on to
            // the updaters.
            if (!StringExtensions.IsNullOrEmpty(message.ChannelToCheck))
            {
                _logger.Info("Specified channel to check for an update: {0}", message.ChannelToCheck);
            }

            if (await _featureConfigFacade.IsUpdaterServiceEnabled(cancellationToken))
            {
                _logger.Info("Checking for updates through background updater service");

                // Only a false result leads to the fallback below. An exception here propagates
                // out of the handler, and the sandbox updater is not tried.
                if (await _updateServiceClientFacade.CheckForUpdates(message.ChannelToCheck))
                {
                    return;
                }

                _logger.Info("Checking for updates with background updater service failed. Falling back to legacy sandbox updater");
                // The notifier call returns before the handler falls through, so the sandbox check
                // runs after the service is reported as not responding.
                _updateServiceStatusNotifier.ServiceNotResponding();
            }

            _logger.Info("Checking for updates through legacy sandbox updater");
            _sandboxUpdater.CheckForUpdates(message.ChannelToCheck);
        }
    }
}
