/*
 * Backs the screen shown when the user has no active VPN subscription, offering a select-plan
 * command. The command writes an information log, a user-journey event and an analytics click,
 * then opens the select-plan URL from remote config through the TrustPass launcher. IsBusy is true
 * for the length of that awaited launch.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor
{
    public class UnsubscribedViewModel : Screen
    {
        private const string SelectPlanUserJourneyEventName = "SelectPlanClicked";
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ILogger<UnsubscribedViewModel> _logger;
        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

        #region Property backing fields
        private readonly ICommand _selectPlanCommand;
        private bool _isBusy = false;
        #endregion

        public UnsubscribedViewModel(
            IBridaLiaAnalytics analytics,
            ILogger<UnsubscribedViewModel> logger,
            IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
            ICommandFactory commandFactory,
            IOptionsMonitor<RemoteConfigDto> remoteConfig)
        {
            _analytics = analytics;
            _logger = logger;
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            _remoteConfig = remoteConfig;

            // The command wraps OnSelectPlanClicked by name. Because the method is public, it can
            // also be called directly, outside the command.
            SelectPlanCommand = commandFactory.Create(nameof(OnSelectPlanClicked), OnSelectPlanClicked);
        }

        public ICommand SelectPlanCommand
        {
            get => _selectPlanCommand;
            init
            {
                if (Equals(_selectPlanCommand, value))
                    return;

                _selectPlanCommand = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                NotifyOfPropertyChange();
            }
        }

        public async Task OnSelectPlanClicked(CancellationToken cancellationToken)
        {
            // The finally block resets IsBusy whether tracking and the launch succeed or throw.
            IsBusy = true;
            try
            {
                // Tracking is published before the URL opens, so all three log and analytics
                // entries are written even if the launch fails.
                PublishTrackingEvents();
                await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSelectPlanUrl);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void PublishTrackingEvents()
        {
            // This information entry is written on each select-plan click, not when the screen is
            // shown.
            _logger.LogInformation("Dark Web Monitor activation blocked. Reason: user does not have subscription");
            _logger.LogUserJourneyEvent(SelectPlanUserJourneyEventName);
            _analytics.ButtonClicked("DWM_homeScreen", "buy_subscription");
        }
    }
}
