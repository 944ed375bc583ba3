/*
 * Base for the dashboard's connecting-state view models. It holds the card layout controller, an
 * auto-connect flag and a cancel command bound to Cancel. Cancelling first logs a user-journey
 * event and publishes a CancelConnection event. It then suspends auto-connect for a manual
 * disconnect, but only when the flag is set, and finally publishes a legacy disconnect request
 * tagged with dashboard analytics data. Subclasses add the display details for their own state.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting
{
    public abstract class BaseConnectingViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<BaseConnectingViewModel> _logger;
        private readonly IAutoConnectSettingManager _autoConnectSettingManager;
        /// <summary>
        /// Starts false, so Cancel skips the auto-connect suspension until WithAutoConnect(true) is
        /// called.
        /// </summary>
        private bool _isAutoConnect;

        protected BaseConnectingViewModel(
            ICommandFactory commandFactory,
            IEventFacade eventFacade,
            ICardLayoutStateController cardLayoutStateController,
            ILogger<BaseConnectingViewModel> logger,
            IAutoConnectSettingManager autoConnectSettingManager)
        {
            _eventFacade = eventFacade;
            CardLayoutStateController = cardLayoutStateController;
            _logger = logger;
            _autoConnectSettingManager = autoConnectSettingManager;

            // The command runs the virtual Cancel, so a subclass that overrides Cancel changes
            // what the button does.
            CancelCommand = commandFactory.Create(nameof(CancelCommand), Cancel);
        }

        public ICardLayoutStateController CardLayoutStateController { get; }
        public ICommand CancelCommand { get; }

        public bool IsAutoConnect
        {
            get => _isAutoConnect;
            private set
            {
                // Notifying only when the value differs keeps repeated WithAutoConnect calls with
                // the same value from refreshing bindings.
                if (_isAutoConnect == value) return;

                _isAutoConnect = value;
                NotifyOfPropertyChange(nameof(IsAutoConnect));
            }
        }

        /// <summary>
        /// Returns the base type, so in a chain call the subclass's own With methods first and this
        /// one last, or cast the result.
        /// </summary>
        public BaseConnectingViewModel WithAutoConnect(bool isAutoConnect)
        {
            IsAutoConnect = isAutoConnect;
            return this;
        }

        public virtual async Task Cancel(CancellationToken token)
        {
            NotifyOfCancelClick();

            // The suspension is awaited before the disconnect request is published, so the
            // auto-connect setting is changed first.
            if (IsAutoConnect)
            {
                await _autoConnectSettingManager.SuspendAutoConnectOnManualDisconnect();
            }

            await InitiateCancel();
        }

        protected void NotifyOfCancelClick()
        {
            _logger.LogUserJourneyEvent("DashboardsCancelClicked");

            // The publish is not awaited; its task goes to SafeIgnore with the logger, and Cancel
            // carries on without waiting for the event's handlers.
            _eventFacade.PublishAsync(new CancelConnection()).SafeIgnore(_logger);
        }

        protected Task InitiateCancel()
        {
            // Origin and item name tag the disconnect as coming from the dashboard screen.
            var disconnectAnalyticsData = new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.Dashboard,
                AnalyticsItemName = "dashboard_screen"
            };

            // Published fire-and-forget, so the returned task is already complete and awaiting
            // InitiateCancel never waits on the disconnect itself.
            _eventFacade.PublishAndForget(new LegacyDisconnectRequested(disconnectAnalyticsData));
            return Task.CompletedTask;
        }

        public override string ToString() => string.Empty;
    }
}
