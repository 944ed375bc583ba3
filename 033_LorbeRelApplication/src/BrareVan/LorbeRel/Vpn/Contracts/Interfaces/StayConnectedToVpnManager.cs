using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

#nullable enable
/// <summary>
/// Keeps the user's choice of what happens to the VPN when the app is closed in the app settings,
/// and closes the app by that choice: a connection is left up (stay connected), dropped first
/// (disconnect), or the user is asked (ask), where declining the prompt keeps the app open.
/// </summary>
public sealed class StayConnectedToVpnManager : IStayConnectedToVpnManager
{
    private readonly IAppSettingsManager _settings;
    private readonly IUiVpnConnection _vpnConnection;
    private readonly IStayConnectedToVpnPromptService _promptService;
    private readonly ILifeCycleManager _lifeCycleManager;

    public StayConnectedToVpnManager(
        IAppSettingsManager settings,
        IUiVpnConnection vpnConnection,
        IStayConnectedToVpnPromptService promptService,
        ILifeCycleManager lifeCycleManager)
    {
        _settings = settings;
        _vpnConnection = vpnConnection;
        _promptService = promptService;
        _lifeCycleManager = lifeCycleManager;
    }

    public ConnectionBehaviorOnAppExit CurrentConnectionBehaviorOnAppExit => _settings.Get().ConnectionBehaviorOnAppExit;

    public Task Save(ConnectionBehaviorOnAppExit behavior)
    {
        _settings.Save(s => s.ConnectionBehaviorOnAppExit = behavior);
        return Task.CompletedTask;
    }

    public async Task ShutdownApp()
    {
        if (_vpnConnection.IsActive())
        {
            switch (CurrentConnectionBehaviorOnAppExit)
            {
                case ConnectionBehaviorOnAppExit.StayConnected:
                case ConnectionBehaviorOnAppExit.Stay:
                    break;
                case ConnectionBehaviorOnAppExit.Disconnect:
                    await _vpnConnection.Disconnect();
                    break;
                default:
                    // The prompt's primary button turns the VPN off and quits; any other answer
                    // leaves both the app and the connection as they are.
                    if (!await _promptService.ShowStayConnectedToVpnDialog())
                    {
                        return;
                    }

                    await _vpnConnection.Disconnect();
                    break;
            }
        }

        _lifeCycleManager.ShutdownApp();
    }
}
#nullable restore
