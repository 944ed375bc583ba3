/*
 * Forwards manager requests to IVpnManagerCreator. For Valsalia it also logs the engine choice and
 * returns the Telio assembly version and the ValsaLiaTelio implementation type with the manager.
 */
using System;
using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Enums;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Service.Vpn;

public class VpnManagerProvider : IVpnManagerProvider
{
    private readonly IVpnManagerCreator _vpnManagerCreator;
    private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    public VpnManagerProvider(IVpnManagerCreator vpnManagerCreator)
    {
        _vpnManagerCreator = vpnManagerCreator;
    }

    public async Task<IVpnManager> GetOpenVpnManager()
    {
        return await _vpnManagerCreator.GetOpenVpnManager();
    }

    public async Task<(IVpnManager vpnManager, string version, ValsaLiaImplementationType implementationType)> GetValsaliaManager()
    {
        _logger.Info("Using LibTelio connection manager for connections");
        var vpnManager = await _vpnManagerCreator.GetTelioManager();
        // The version is read from the assembly that defines TelioManager, not from the returned
        // manager instance.
        return (vpnManager, GetAssemblyVersion(typeof(Liberation.Vpn.Telio.TelioManager)), ValsaLiaImplementationType.ValsaLiaTelio);
    }

    private string GetAssemblyVersion(Type type)
    {
        // AssemblyName.Version.ToString gives dotted components, e.g. 1.2.0.0.
        return type.Assembly.GetName().Version.ToString();
    }
}
