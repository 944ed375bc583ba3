/*
 * Drives the internet kill switch row. Activation reads availability and starts an enablement read
 * that it does not await. Turning the switch on first shows a yes/cancel dialog and sends the
 * request only on confirmation, while turning it off sends the request directly. FeatureIsEnabled
 * is never set by the toggle itself; it is re-read from the feature whenever an
 * InternetKillSwitchFeatureStateChanged message arrives.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class InternetKillSwitchViewModel : Screen, ISecurityFeatureViewModel, IHandle<InternetKillSwitchFeatureStateChanged>
    {
        private readonly IInternetKillSwitchSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IBridaLiaAnalytics _analytics;
        private bool _featureIsEnabled;
        private bool _featureIsAvailable;

        public InternetKillSwitchViewModel(IInternetKillSwitchSecurityFeature securityFeature, IEventFacade eventFacade, IBridaLiaAnalytics analytics, IMessageBoxesHandler messageBoxesHandler)
        {
            _securityFeature = securityFeature;
            _eventFacade = eventFacade;
            _analytics = analytics;
            _messageBoxesHandler = messageBoxesHandler;
        }

        /// <summary>
        /// Network security group with Order 2, so the row is listed after auto-connect (Order 1).
        /// </summary>
        public FeatureGroup Group => FeatureGroup.NetworkSecurity;

        public int Order => 2;

        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set => Set(ref _featureIsAvailable, value);
        }

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set => Set(ref _featureIsEnabled, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            // Not awaited, so activation completes before FeatureIsEnabled is read.
            _ = UpdateIsEnabled();
        }

        public async Task ToggleFeature()
        {
            if (!FeatureIsEnabled)
            {
                // Raises a change for the still-false value before the dialog, so a bound control
                // that moved on click re-reads false and shows off unless the user confirms and
                // the feature later reports enabled.
                NotifyOfPropertyChange(() => FeatureIsEnabled);
                if (!await KillSwitchPreferenceConfirmed())
                {
                    // Cancel, or a null dialog result, sends no request and records no analytics.
                    return;
                }

                _analytics.SliderClicked("security_score", "internet_kill_switch", "on");
                await _securityFeature.ToggleFeatureStatus(true);
            }
            else
            {
                _analytics.SliderClicked("security_score", "internet_kill_switch", "off");
                await _securityFeature.ToggleFeatureStatus(false);
            }
        }

        public void MoreOptions()
        {
            _analytics.ButtonClicked("security_score", "more_options_internet_kill_switch");
            _eventFacade.PublishOnUIThreadAsync(new OpenSettingsMessage(SettingType.InternetKillSwitch, string.Empty));
        }

        public async Task HandleAsync(InternetKillSwitchFeatureStateChanged message, CancellationToken cancellationToken)
        {
            // Fire-and-forget: the handler returns before the re-read finishes.
            _ = UpdateIsEnabled();
            await Task.CompletedTask;
        }

        private async Task<bool> KillSwitchPreferenceConfirmed()
        {
            // A null dialog result is treated as not confirmed, so only an explicit true lets the
            // kill switch turn on.
            return await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.ToastTitle_Turning_On_KillSwitch.GetValue(),
                TranslationKeys.Settings_KS_NetBlock_Prompt.GetValue(),
                TranslationKeys.Common_On.GetValue(),
                TranslationKeys.Common_Cancel.GetValue(),
                false) ?? false;
        }

        private async Task UpdateIsEnabled()
        {
            // The only place FeatureIsEnabled is assigned in this class, so after a toggle the row
            // reflects the new state only once this runs.
            FeatureIsEnabled = await _securityFeature.IsEnabled();
        }
    }
}
