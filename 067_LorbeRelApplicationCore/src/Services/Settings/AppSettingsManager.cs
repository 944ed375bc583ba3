/*
 * Wraps a settings repository with load-modify-save helpers and VPN protocol rules, reloading the
 * settings from the repository on each read and write instead of caching them. Most writes go
 * through Save(SettingsDto), which raises SaveSettingsCalled after persisting. SetProtocol also
 * raises VpnProtocolChanged, while SetPeriodicTasksTimes writes straight to the repository and so
 * raises neither event.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.Settings
{
    public sealed class AppSettingsManager : IAppSettingsManager
    {
        private readonly ISettingsRepository _settings;

        public AppSettingsManager(ISettingsRepository settings)
        {
            _settings = settings;
        }

        public event EventHandler<EventArgs<VpnProtocol>>? VpnProtocolChanged;
        public event EventHandler<EventArgs<SettingsDto>>? SaveSettingsCalled;

        public IEnumerable<string> TrustedWifiNetworks => _settings.Load().TrustedWifiNetworks;
        public bool UserIsInformedThatKillSwitchesPauseOnTrustedWifi => Get().UserIsInformedThatKillSwitchesPauseOnTrustedWifi;

        public SettingsDto Get()
        {
            return _settings.Load();
        }

        /// <summary>
        /// Loads a fresh copy, lets the caller change it and saves it back, so each change starts
        /// from the latest persisted state; AddTrustedWifi and RemoveTrustedWifi go through this
        /// path.
        /// </summary>
        public void Save(Action<SettingsDto> modifyAction)
        {
            var settings = _settings.Load();
            modifyAction(settings);
            Save(settings);
        }

        public void Save(SettingsDto settings)
        {
            _settings.Save(settings);
            SaveSettingsCalled?.Invoke(this, new EventArgs<SettingsDto>(settings));
        }

        public PeriodicTasksTimesCollection GetPeriodicTasksTimes()
        {
            // A missing collection yields a new empty one, which is not saved until
            // SetPeriodicTasksTimes is called.
            return _settings.Load().PeriodicTasksTimes ?? new PeriodicTasksTimesCollection();
        }

        public void SetPeriodicTasksTimes(PeriodicTasksTimesCollection times)
        {
            var settings = _settings.Load();
            settings.PeriodicTasksTimes = times;
            _settings.Save(settings);
        }

        public void AddTrustedWifi(string ssid)
        {
            Save(s => s.TrustedWifiNetworks.Add(ssid));
        }

        public void RemoveTrustedWifi(string ssid)
        {
            Save(s => s.TrustedWifiNetworks.Remove(ssid));
        }

        public bool IsObfuscationVpnProtocolEnabled()
        {
            var protocol = _settings.Load().VpnProtocol;
            // Only OpenVpnXor counts here; OpenVpnXorUdp returns false.
            return protocol == VpnProtocol.OpenVpnXor;
        }

        /// <summary>
        /// Switches only between OpenVpnTcp and OpenVpnXor: enabling from Tcp selects Xor, and
        /// disabling from Xor selects Tcp. Any other current protocol is left unchanged, for
        /// example OpenVpnUdp stays OpenVpnUdp when enabled is true.
        /// </summary>
        public void SetVpnObfuscationProtocol(bool enabled)
        {
            var protocol = _settings.Load().VpnProtocol;
            if (enabled && protocol == VpnProtocol.OpenVpnTcp)
            {
                SetProtocol(VpnProtocol.OpenVpnXor);
            }
            else if (!enabled && protocol == VpnProtocol.OpenVpnXor)
            {
                SetProtocol(VpnProtocol.OpenVpnTcp);
            }
        }

        public void EnableVpnProtocolByFamily(VpnProtocol protocol)
        {
            if (IsObfuscationVpnProtocolEnabled())
            {
                switch (protocol)
                {
                    case VpnProtocol.OpenVpnTcp:
                        SetProtocol(VpnProtocol.OpenVpnXor);
                        break;
                    case VpnProtocol.OpenVpnUdp:
                        SetProtocol(VpnProtocol.OpenVpnXorUdp);
                        break;
                    case VpnProtocol.WireGuard:
                        SetProtocol(VpnProtocol.WireGuard);
                        break;
                }
            }
            else
            {
                SetProtocol(protocol);
            }
        }

        public ConnectionProtocol GetConnectionProtocol() => _settings.Load().ConnectionProtocol;

        public VpnProtocol GetVpnProtocol() => _settings.Load().VpnProtocol;

        public void SetProtocol(VpnProtocol vpnProtocol)
        {
            var settings = _settings.Load();
            // Comparing first avoids a save and a VpnProtocolChanged event when the protocol is
            // already set. The event fires after the save, so handlers that read the settings see
            // the new value.
            if (settings.VpnProtocol != vpnProtocol)
            {
                settings.VpnProtocol = vpnProtocol;
                Save(settings);
                VpnProtocolChanged?.Invoke(this, new EventArgs<VpnProtocol>(vpnProtocol));
            }
        }

        public void SetConnectionProtocol(ConnectionProtocol connectionProtocol)
        {
            var settings = _settings.Load();
            if (settings.ConnectionProtocol != connectionProtocol)
            {
                settings.ConnectionProtocol = connectionProtocol;
                Save(settings);
            }
        }
    }
}
