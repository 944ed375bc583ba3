/*
 * Backs a screen that shows the count of unresolved leaks and a review-and-resolve action. Each
 * DarkWebMonitorStateUpdated notification copies the unresolved breach total into
 * UnresolvedLeaksCount and rebuilds the localized label from it. The command publishes a
 * user-journey log entry and an analytics click, then opens the review-resolve URL through the
 * TrustPass launcher, holding IsBusy true while that launch is awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor
{
    public class LeaksViewModel : Screen,
        IUiEventHandler<DarkWebMonitorStateUpdated>
    {
        private const string ReviewResolveUserJourneyEventName = "DarkWebMonitorReviewAndResolveButtonClicked";

        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ILogger<LeaksViewModel> _logger;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;

        #region Property backing fields
        private int _unresolvedLeaksCount;
        private string _leaksDetectedText;
        /// <summary>
        /// This readonly field is assigned from the init accessor below, so the command can only be
        /// set during construction or object initialization.
        /// </summary>
        private readonly ICommand _reviewAndResolveCommand;
        private bool _isBusy = false;
        #endregion

        public LeaksViewModel(
            IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
            ICommandFactory commandFactory,
            IBridaLiaAnalytics analytics,
            ILogger<LeaksViewModel> logger,
            IOptionsMonitor<RemoteConfigDto> remoteConfig)
        {
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            _analytics = analytics;
            _logger = logger;
            _remoteConfig = remoteConfig;

            ReviewAndResolveCommand = commandFactory.Create(nameof(OnBannerButtonClick), OnBannerButtonClick);
        }

        public int UnresolvedLeaksCount
        {
            get => _unresolvedLeaksCount;
            set
            {
                if (_unresolvedLeaksCount == value)
                    return;

                _unresolvedLeaksCount = value;
                NotifyOfPropertyChange();
            }
        }

        public string LeaksDetectedText
        {
            get => _leaksDetectedText;
            set
            {
                if (string.Equals(_leaksDetectedText, value, System.StringComparison.Ordinal))
                    return;

                _leaksDetectedText = value;
                NotifyOfPropertyChange();
            }
        }

        public ICommand ReviewAndResolveCommand
        {
            get => _reviewAndResolveCommand;
            init
            {
                // At construction the field is still null, so a non-null command from the factory
                // passes this guard and raises a property change.
                if (Equals(_reviewAndResolveCommand, value))
                    return;

                _reviewAndResolveCommand = value;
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

        public Task Handle(DarkWebMonitorStateUpdated message, CancellationToken cancellationToken)
        {
            // A null Summary or a null total becomes 0. Example: a Summary with
            // TotalUnresolvedBreaches 3 sets the count to 3, and a null Summary sets it to 0.
            UnresolvedLeaksCount = message.NewState.Summary?.TotalUnresolvedBreaches ?? 0;
            // The label is formatted from the property just set, so the count must be assigned
            // first. The label is rebuilt on every notification, and its setter skips the
            // notification when the text is unchanged.
            LeaksDetectedText = TranslationKeys.DarkWebMonitorLeaksDetectedLabel.GetEnumFormattedValue(UnresolvedLeaksCount);

            return Task.CompletedTask;
        }

        private async Task OnBannerButtonClick(CancellationToken cancellationToken)
        {
            // IsBusy stays true while the launcher task is awaited. The finally block clears it
            // even if publishing or launching throws.
            IsBusy = true;
            try
            {
                // Tracking runs before the launch, so it is recorded even when opening the URL
                // fails.
                PublishTrackingEvents();
                // The URL is read from CurrentValue at click time, so remote config changes apply
                // on the next click.
                await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorReviewResolveUrl);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void PublishTrackingEvents()
        {
            _logger.LogUserJourneyEvent(ReviewResolveUserJourneyEventName);
            _analytics.ButtonClicked("DWM_homeScreen", "review_and_resolve_leaks");
        }
    }
}
