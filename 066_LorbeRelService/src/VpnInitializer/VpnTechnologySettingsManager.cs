/*
 * Keeps the saved VPN technology and the kill switch's whitelisted adapter in step.
 * ApplyPreferences reapplies the stored choice. SetVpnTechnology saves a new choice, may
 * initialize that technology, and then updates the whitelist. Both paths end in the private
 * helper, which gets the adapter from the injected config resolver.
 */
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.Settings;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.VpnInitializer;

public class VpnTechnologySettingsManager
{
    private readonly VpnInitializerByTechnology _vpnInitializerByTechnology;
    private readonly ISettingsManager _settingsManager;
    private readonly IRemoteConfigSettings _remoteConfigSettings;
    private readonly InternetKillSwitchSettingsManager _internetKillSwitchSettingsManager;
    /// <summary>
    /// Maps a technology to its config; only its AdapterDescription is read here.
    /// </summary>
    private readonly Func<VpnTechnology, IVpnConfig> _vpnConfigResolver;

    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public VpnTechnologySettingsManager(
        VpnInitializerByTechnology vpnInitializerByTechnology,
        ISettingsManager settingsManager,
        IRemoteConfigSettings remoteConfigSettings,
        InternetKillSwitchSettingsManager internetKillSwitchSettingsManager,
        Func<VpnTechnology, IVpnConfig> vpnConfigResolver)
    {
        _vpnInitializerByTechnology = vpnInitializerByTechnology;
        _settingsManager = settingsManager;
        _remoteConfigSettings = remoteConfigSettings;
        _internetKillSwitchSettingsManager = internetKillSwitchSettingsManager;
        _vpnConfigResolver = vpnConfigResolver;
    }

    public void ApplyPreferences()
    {
        InitializeVpnByTechnology(_settingsManager.GetVpnTechnology());
    }

    public async Task SetVpnTechnology(VpnTechnology vpnTechnology)
    {
        var currentVpnTechnology = _settingsManager.GetVpnTechnology();
        // Picking the technology already stored returns without saving, initializing or changing
        // the whitelist.
        if (vpnTechnology != currentVpnTechnology)
        {
            _settingsManager.SetVpnTechnology(vpnTechnology);
            var initializeAllAdapters = await _remoteConfigSettings.GetInitializeAllAdapters();
            // When remote config asks for all adapters to be initialized, this per-technology step
            // is skipped; otherwise it finishes before the whitelist changes.
            if (!initializeAllAdapters)
            {
                await _vpnInitializerByTechnology.Initialize(vpnTechnology);
            }

            InitializeVpnByTechnology(vpnTechnology);
        }
    }

    /// <summary>
    /// Passes the technology's adapter description to the kill switch settings so that adapter is
    /// whitelisted.
    /// </summary>
    private void InitializeVpnByTechnology(VpnTechnology vpnTechnology)
    {
        _log.Info($"Initializing VPN settings for {vpnTechnology}");
        _internetKillSwitchSettingsManager.ChangeWhitelistedAdapter(
            _vpnConfigResolver(vpnTechnology).AdapterDescription);
    }
}
