/*
 * Backs a screen shown when no leaks are found, offering an add-emails command. A click logs a
 * user-journey event and an analytics click, then opens the add-email-addresses URL from remote
 * config through the TrustPass launcher, with IsBusy true until that launch completes.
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
    public class NoLeaksViewModel : Screen
    {
        private const string AddEmailsUserJourneyEventName = "DarkWebMonitorAddEmailsButtonClicked";

        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        private readonly ILogger<NoLeaksViewModel> _logger;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

        #region Property backing fields
        /// <summary>
        /// Assigned only through the init accessor of AddEmailsCommand, so it is fixed once
        /// construction ends.
        /// </summary>
        private readonly ICommand _addEmailsCommand;
        private bool _isBusy = false;
        #endregion

        public NoLeaksViewModel(
            IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
            ICommandFactory commandFactory,
            ILogger<NoLeaksViewModel> logger,
            IBridaLiaAnalytics analytics,
            IOptionsMonitor<RemoteConfigDto> remoteConfig)
        {
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            _logger = logger;
            _analytics = analytics;
            _remoteConfig = remoteConfig;

            // The factory wraps the private click handler, keyed by its method name, into the
            // command the view binds to.
            AddEmailsCommand = commandFactory.Create(nameof(OnBannerButtonClick), OnBannerButtonClick);
        }

        public ICommand AddEmailsCommand
        {
            get => _addEmailsCommand;
            init
            {
                if (Equals(_addEmailsCommand, value))
                    return;

                _addEmailsCommand = value;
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

        private async Task OnBannerButtonClick(CancellationToken cancellationToken)
        {
            // IsBusy is set around the awaited launch and reset in finally, so an exception from
            // tracking or the launcher cannot leave it stuck at true.
            IsBusy = true;
            try
            {
                // Tracking is written before the launch, so it is recorded even if the URL fails
                // to open.
                PublishTrackingEvents();
                // The URL is read from CurrentValue per click, so a changed remote URL applies on
                // the next click.
                await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorAddEmailAddressesUrl);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void PublishTrackingEvents()
        {
            _logger.LogUserJourneyEvent(AddEmailsUserJourneyEventName);
            _analytics.ButtonClicked("DWM_homeScreen", "add_email");
        }
    }
}
