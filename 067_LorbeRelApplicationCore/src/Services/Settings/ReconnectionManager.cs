/*
 * Reconnects using the saved connection type and the current VPN status description, and passes
 * both along with an analytics key to the UI connection's intent handler. The overload with no
 * parameters supplies a fixed key and delegates to the other one.
 */
namespace LorbeRel.Application.Core.Services.Settings
{
    using System.Threading.Tasks;

    using LorbeRel.Core.Interfaces.Settings;
    using LorbeRel.Core.Interfaces.UiStates;
    using LorbeRel.Core.Interfaces.Vpn;
    using LorbeRel.Core.Models.UiStates;

    public class ReconnectionManager : IReconnectionManager
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IUiVpnConnection _uiVpnConnection;

        public ReconnectionManager(IAppSettingsManager appSettingsManager, IVpnConnectionService vpnConnectionService, IUiVpnConnection uiVpnConnection)
        {
            _appSettingsManager = appSettingsManager;
            _vpnConnectionService = vpnConnectionService;
            _uiVpnConnection = uiVpnConnection;
        }

        public async Task ReconnectToPreviousServer()
        {
            await ReconnectToPreviousServer("163vrmq128");
        }

        public async Task ReconnectToPreviousServer(string triggeredByAnalyticsKey)
        {
            // The connection type is read from the stored settings on every call, so a recent
            // change is picked up.
            var connectionType = _appSettingsManager.Get().ConnectionType;

            var vpnConnectionStatus = await _vpnConnectionService?.Status(false);

            // If Status returns null, the null-conditional passes a null description on to
            // ConnectByIntent.
            await _uiVpnConnection.ConnectByIntent(connectionType, vpnConnectionStatus?.Description, triggeredByAnalyticsKey);
        }
    }
}
