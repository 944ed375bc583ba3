/*
 * Tracks whether the mobile apps promo may be shown and records when the user has dealt with it.
 * Each time the UI connection reports Connected, it stores a successful-connection flag, waits for
 * a delay read from remote config, and then publishes a refresh message so that whoever hosts
 * promos can ask CanShow again. CanShow is true only after a successful connection and before the
 * promo has been closed. Both the go-to-apps button and Close set the shown flag, which turns the
 * promo off for good.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Promos;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Promos
{
    public sealed class MobileAppsPromoViewModel : Screen
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly IAnalyticsClient _analyticsClient;

        public MobileAppsPromoViewModel(IAppSettingsManager appSettingsManager, IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection, IAnalyticsClient analyticsClient, IRemoteConfigSettingsManager remoteConfigSettings)
        {
            _appSettingsManager = appSettingsManager;
            _eventFacade = eventFacade;
            _analyticsClient = analyticsClient;
            _remoteConfigSettings = remoteConfigSettings;
            // Only the subscription is kept, not the connection itself. The async lambda lets the
            // remote-config delay run without holding up the code that raises StateChanged.
            uiVpnConnection.StateChanged += async (_, args) => await OnUIVpnConnectionStateChanged(args);
        }

        private async Task OnUIVpnConnectionStateChanged(GroupStateChangedEventArgs e)
        {
            if (e.State.State == VpnState.Connected)
            {
                _appSettingsManager.Save(s => s.SuccessfullyConnectedToVPN = true);
                // The remote value is taken as seconds, so 5 waits five seconds before the
                // refresh. Each Connected event starts its own wait, so every reconnect publishes
                // its own refresh.
                await Task.Delay(TimeSpan.FromSeconds(await _remoteConfigSettings.GetMobilePromoShowDelay()));

                await _eventFacade.PublishOnUIThreadAsync(new PromoRefreshMessage());
            }
        }

        public void PromoGoToAppsButton()
        {
            _analyticsClient.TriggerEvent(new AnalyticsParameters("687lur147", "109ato434"));
            _ = _eventFacade.PublishOnUIThreadAsync(new OpenSettingsMessage(SettingType.MobileApps, string.Empty));
            // Close sets MobilePromptShown, so after this click CanShow returns false from then
            // on.
            Close();
        }

        public void Close()
        {
            _appSettingsManager.Save(s => s.MobilePromptShown = true);
            _ = _eventFacade.PublishOnUIThreadAsync(new PromoCloseMessage());
        }

        public bool CanShow()
        {
            var settings = _appSettingsManager.Get();

            // Example: with MobilePromptShown false and SuccessfullyConnectedToVPN true, the
            // result is true. Once Close has saved the shown flag, it is false.
            return !settings.MobilePromptShown && settings.SuccessfullyConnectedToVPN;
        }
    }
}
