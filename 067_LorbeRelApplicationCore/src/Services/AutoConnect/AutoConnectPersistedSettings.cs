/*
 * Wraps the app settings manager for auto-connect options. Getters read the current settings
 * snapshot, and setters save one field through a lambda. The two setters that change whether
 * auto-connect applies publish AutoConnectStateChanged. The type setter also raises
 * AutoConnectSettingsChanged for local listeners.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System;

namespace LorbeRel.Application.Core.Services.AutoConnect
{
    public class AutoConnectPersistedSettings : IAutoConnectPersistedSettings
    {
        private readonly IAppSettingsManager _settingsManager;
        private readonly IEventFacade _eventFacade;

        public AutoConnectPersistedSettings(IAppSettingsManager settingsManager, IEventFacade eventFacade)
        {
            _settingsManager = settingsManager;
            _eventFacade = eventFacade;
        }

        public event EventHandler? AutoConnectSettingsChanged;

        /// <summary>
        /// Returns false instead of throwing when reading or saving fails. The publish and the
        /// local event run inside the same try, so a subscriber that throws also makes this return
        /// false.
        /// </summary>
        public bool SetSelectedAutoConnectTypes(AutoConnectType[] autoConnectTypes)
        {
            try
            {
                var oldTypes = SelectedAutoConnectTypes();
                _settingsManager.Save(s => s.SelectedAutoConnectTypes = autoConnectTypes);
                if (autoConnectTypes != oldTypes)
                {
                    _eventFacade.Publish(new AutoConnectStateChanged()).SafeIgnore();
                }
                // Raised after every successful save, whether or not the publish above ran.
                AutoConnectSettingsChanged?.Invoke(this, EventArgs.Empty);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void SetAutoConnectOnStartupStatus(bool status)
        {
            // The old value is read before saving so the event fires only on a real change. For
            // example, true to false publishes, but true to true does not.
            bool changed = IsAutoConnectOnStartupEnabled() != status;
            _settingsManager.Save(x => x.AutoConnect = status);
            if (changed)
            {
                _eventFacade.Publish(new AutoConnectStateChanged()).SafeIgnore();
            }
        }

        public VpnProtocol GetVpnProtocol()
        {
            return _settingsManager.Get().VpnProtocol;
        }

        public bool IsAutoConnectOnStartupEnabled()
        {
            return _settingsManager.Get().AutoConnect;
        }

        public AutoConnectType[] SelectedAutoConnectTypes()
        {
            return _settingsManager.Get().SelectedAutoConnectTypes;
        }

        public VpnServerQuery GetAutoConnectServerQuery()
        {
            return _settingsManager.Get().AutoConnectQuery;
        }

        /// <summary>
        /// Saves without publishing any event; ChangeAutoConnectFastest behaves the same way.
        /// </summary>
        public void ChangeAutoConnectServerQuery(VpnServerQuery query)
        {
            _settingsManager.Save(s => { s.AutoConnectQuery = query; });
        }

        public bool GetAutoConnectFastest()
        {
            return _settingsManager.Get().AutoConnectFastest;
        }

        public void ChangeAutoConnectFastest(bool fastest)
        {
            _settingsManager.Save(s => { s.AutoConnectFastest = fastest; });
        }
    }
}
