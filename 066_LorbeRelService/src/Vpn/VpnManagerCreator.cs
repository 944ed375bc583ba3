/*
 * Builds the two VPN engine managers. The OpenVpnManager is configured from AppConfig paths and
 * the adapter description of the registered OpenVPN config. The TelioManager is assembled from the
 * injected Telio collaborators. Each call constructs a new manager instance.
 */
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn;
using Liberation.Vpn.Telio;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Service.Vpn.Configs;

namespace LorbeRel.Service.Vpn;

public class VpnManagerCreator : IVpnManagerCreator
{
    /// <summary>
    /// Passed unchanged to OpenVpnOptions as the service name.
    /// </summary>
    private const string OpenVpnServiceName = "{6EE26587-4755-434D-8F11-1D94611B481F}";
    private readonly IVpnConfigProvider _vpnConfigProvider;
    private readonly ITelioConnector _telioConnector;
    private readonly IHandleTelioErrors _handleTelioErrors;
    private readonly ITelioMessageQueue _telioMessageQueue;
    private readonly ITelioAnalytics _telioAnalytics;

    public VpnManagerCreator(
        IVpnConfigProvider vpnConfigProvider,
        ITelioConnector telioConnector,
        IHandleTelioErrors handleTelioErrors,
        ITelioMessageQueue telioMessageQueue,
        ITelioAnalytics telioAnalytics)
    {
        _vpnConfigProvider = vpnConfigProvider;
        _telioConnector = telioConnector;
        _handleTelioErrors = handleTelioErrors;
        _telioMessageQueue = telioMessageQueue;
        _telioAnalytics = telioAnalytics;
    }

    public Task<IVpnManager> GetOpenVpnManager()
    {
        // Resolving the config here makes VpnConfigProvider throw ArgumentException if no
        // IVpnConfig reports VpnTechnology.OpenVpn.
        IVpnManager openVpn = new OpenVpnManager(new OpenVpnOptions(
            AppConfig.OpenVpnExecutablePath,
            AppConfig.OpenVpnManagementHost,
            GetVpnConfig(VpnTechnology.OpenVpn).AdapterDescription,
            OpenVpnServiceName,
            true));
        // Construction is synchronous, so the manager is wrapped in an already completed task.
        return Task.FromResult(openVpn);
    }

    /// <summary>
    /// The method is async with no await, so it completes synchronously. A constructor exception is
    /// captured in the returned task rather than thrown at the call.
    /// </summary>
    public async Task<IVpnManager> GetTelioManager()
    {
        return new TelioManager(_telioConnector, _handleTelioErrors, _telioMessageQueue, _telioAnalytics);
    }

    private IVpnConfig GetVpnConfig(VpnTechnology vpnTechnology)
    {
        return _vpnConfigProvider.Get(vpnTechnology);
    }
}
