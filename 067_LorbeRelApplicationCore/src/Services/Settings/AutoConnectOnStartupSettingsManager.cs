using System;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Settings
{
    /// <summary>
    /// The connect-on-startup flag is read from and saved to the app settings, where the persisted
    /// auto-connect settings of this generation kept it; the selected auto-connect types are read
    /// from the persisted auto-connect settings, where the Connection tab saves them.
    /// </summary>
    public class AutoConnectOnStartupSettingsManager : IAutoConnectOnStartupManager
    {
        private readonly IAutoConnectPersistedSettings _autoConnectSettings;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;

        public event EventHandler? AutoConnectSettingsChanged;

        public AutoConnectOnStartupSettingsManager(IAutoConnectPersistedSettings autoConnectSettings, IAppSettingsManager settingsManager, IEventFacade eventFacade, IMessagingBus messagingBus)
        {
            _autoConnectSettings = autoConnectSettings;
            _settingsManager = settingsManager;
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;

            // Re-raises the persisted settings' change event from this manager, keeping the
            // original sender.
            autoConnectSettings.AutoConnectSettingsChanged += (sender, args) =>
            {
                AutoConnectSettingsChanged?.Invoke(sender, args);
            };
        }

        /// <summary>
        /// Returns false instead of throwing when persisting fails. The publish result is ignored,
        /// so a failed notification does not make this return false.
        /// </summary>
        public bool ToggleQuickConnect(bool value)
        {
            try
            {
                // The state-changed event (the security score's) only on a real toggle, after the
                // new value is saved.
                bool changed = QuickConnectEnabledOnStartup() != value;
                _settingsManager.Save(x => x.AutoConnect = value);
                if (changed)
                {
                    _eventFacade.Publish(new AutoConnectStateChanged());
                }
                _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("452xamh658", value)).SafeIgnore();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public async Task<bool> AreAllAutoConnectTypesSelected()
        {
            var autoConnectTypes = await _autoConnectSettings.GetSelectedAutoConnectTypes();
            // All selected when each of the three network types is in the list.
            return new[] { AutoConnectType.UntrustedWiFi, AutoConnectType.Ethernet, AutoConnectType.MobileNetwork }.All(autoConnectTypes.Contains);
        }

        public bool QuickConnectEnabledOnStartup()
        {
            return _settingsManager.Get().AutoConnect;
        }
    }
}
