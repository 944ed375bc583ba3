/*
 * Disconnects the VPN because the current Wi-Fi is trusted, unless the active server is an exit
 * node. Before disconnecting, it raises a bus notification whose identifier depends on whether
 * Mesh is a selected auto-connect type. It then logs, calls AbortPause(true) and awaits the
 * disconnect.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.AutoDisconnect;

public class AutoDisconnector: IAutoDisconnector
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IUiVpnConnection _uiVpnConnection;
    private readonly IMessagingBus _messagingBus;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;

    public AutoDisconnector(IUiVpnConnection uiVpnConnection, IMessagingBus messagingBus, 
        IAutoConnectPersistedSettings autoConnectSettings)
    {
        _uiVpnConnection = uiVpnConnection;
        _messagingBus = messagingBus;
        _autoConnectSettings = autoConnectSettings;
    }

    public async Task Disconnect()
    {
        var state = await _uiVpnConnection.State();
        // The null-conditional chain means that a null state or a null ServerDescription compares
        // as not true. So only a confirmed exit node skips the disconnect.
        if (state?.ServerDescription?.ServerConnectRelatedInfo.IsExitNode != true)
        {
            // The identifier is the first string when Mesh is selected and the second otherwise,
            // the same choice AutoConnectManager makes for the periodic task.
            _messagingBus.RaiseEvent(new AutoConnectOnTrustedWifiDisconnectNotification(
                _autoConnectSettings.SelectedAutoConnectTypes().Contains(AutoConnectType.Mesh) 
                    ? "117vqml458" 
                    : "402uxtp245"));
            _log.Info(@"Disconnecting because Wi-Fi is trusted");
            // AbortPause(true) is called before Disconnect is awaited, in that order.
            _uiVpnConnection.AbortPause(true);
            await _uiVpnConnection.Disconnect();
        }
    }
}
