using System;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class AutoConnectOnStartupSettingsManager : IAutoConnectOnStartupManager
    {
        private readonly IAutoConnectPersistedSettings _autoConnectSettings;
        private readonly IEventFacade _eventFacade;

        public event EventHandler? AutoConnectSettingsChanged;

        public AutoConnectOnStartupSettingsManager(IAutoConnectPersistedSettings autoConnectSettings, IEventFacade eventFacade)
        {
            _autoConnectSettings = autoConnectSettings;
            _eventFacade = eventFacade;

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
                _autoConnectSettings.SetAutoConnectOnStartupStatus(value);
                _eventFacade.Publish(new LorbeRel.Core.Models.Notifications.Settings.AutoConnectSettingsChanged(
                    "452xamh658", value)).SafeIgnore();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool AreAllAutoConnectTypesSelected()
        {
            var autoConnectTypes = _autoConnectSettings.SelectedAutoConnectTypes();
            // One enum name is excluded from the count, for example five names means four
            // selectable types. Selecting all of them is then an exact count match.
            var autoConnectTypesLength = Enum.GetNames(typeof(AutoConnectType)).Length - 1;
            return autoConnectTypes.Length == autoConnectTypesLength;
        }

        public bool QuickConnectEnabledOnStartup()
        {
            return _autoConnectSettings.IsAutoConnectOnStartupEnabled();
        }
    }
}
