/*
 * Lets the user turn the internet kill switch on or off in two steps. The view writes
 * InternetKillSwitchEnabled, which only records the wanted state, and then calls
 * ToggleInternetKillSwitch to apply it. Applying checks that the user may use the feature, asks
 * for confirmation when enabling, saves the state through the manager and publishes
 * KillSwitchSettingsChanged. Only after that does it update the displayed value. Activation loads
 * the displayed value from the manager.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Settings.KillSwitch
{
    public class InternetKillSwitchSettingsViewModel : Screen
    {
        private bool _internetKillSwitchEnabled;
        private bool _preferToEnableKillSwitch;
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IKillSwitchCompatibilityService _killSwitchCompatibilityService;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;

        public InternetKillSwitchSettingsViewModel(
            IKillSwitchSettingsManager killSwitchSettingsManager,
            IKillSwitchCompatibilityService killSwitchCompatibilityService,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IMessageBoxesHandler messageBoxesHandler
            )
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _killSwitchCompatibilityService = killSwitchCompatibilityService;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            _messageBoxesHandler = messageBoxesHandler;
        }

        public bool InternetKillSwitchEnabled
        {
            get => _internetKillSwitchEnabled;
            // The setter stores only the preference; the displayed state changes later, in
            // ApplyKillSwitchPreference, once the manager has accepted it.
            set => _preferToEnableKillSwitch = value;
        }

        public async Task ToggleInternetKillSwitch()
        {
            var isCompatible = await _killSwitchCompatibilityService.UserIsAllowedToUse();
            // For a user not allowed to use the feature, nothing is saved and the displayed value
            // stays at its last applied state.
            if (!isCompatible)
            {
                return;
            }

            // Only enabling needs confirmation; turning the switch off skips the dialog. A
            // cancelled dialog returns before anything is saved.
            if (_preferToEnableKillSwitch && !await KillSwitchPreferenceConfirmed())
            {
                return;
            }

            try
            {
                // The informed flag is saved before the switch is set, so it stays saved even if
                // SetInternetKillSwitch then throws.
                _appSettingsManager.Save(s => s.UserIsInformedThatKillSwitchesPauseOnTrustedWifi = true);
                await _killSwitchSettingsManager.SetInternetKillSwitch(_preferToEnableKillSwitch);
                await _eventFacade.Publish(new KillSwitchSettingsChanged(Guid.NewGuid().ToString(), _preferToEnableKillSwitch));
                // Reached only if setting and publishing both succeeded; an exception in either
                // skips the display update.
                ApplyKillSwitchPreference(_preferToEnableKillSwitch);
                // The resubscribe publish is started without being awaited, so the toggle does not
                // wait for it.
                _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
            }
            catch (LorbeRelCoreException)
            {
                // This exception is already logged in lower layers
            }
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            ApplyKillSwitchPreference(_killSwitchSettingsManager.IsInternetKillSwitchEnabled());
        }

        private async Task<bool> KillSwitchPreferenceConfirmed()
        {
            var confirmResult = await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.KillSwitchMessageBoxTitle.GetValue(),
                TranslationKeys.KillSwitchMessageBoxMessage.GetValue(),
                TranslationKeys.Confirm.GetValue(),
                TranslationKeys.Cancel.GetValue());
            // A null dialog result counts as not confirmed.
            return confirmResult.GetValueOrDefault();
        }

        private void ApplyKillSwitchPreference(bool preference)
        {
            _internetKillSwitchEnabled = preference;
            NotifyOfPropertyChange(() => InternetKillSwitchEnabled);
        }
    }
}
