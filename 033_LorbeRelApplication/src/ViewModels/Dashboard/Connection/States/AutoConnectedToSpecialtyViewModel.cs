/*
 * Shows the dashboard state for a VPN connection made automatically to a specialty server group,
 * exposing the server name, the group and the group's translated name for binding. Callers fill
 * the state through the chaining WithServer and WithServerGroup calls, and each setter raises a
 * change notice only when the value really changes. Disconnect goes through the untrusted Wi-Fi
 * auto-connect prompt before handing off to the base class's disconnect, and Dispose detaches the
 * language-change handler from the translation provider.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class AutoConnectedToSpecialtyViewModel : BaseAutoConnectedViewModel, IDisposable
{
    private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// Starts as UNDEFINED until WithServerGroup supplies a group, so ServerGroupName translates
    /// that value until then.
    /// </summary>
    private ServerGroup _serverGroup = ServerGroup.UNDEFINED;
    public ServerGroup ServerGroup
    {
        get => _serverGroup;
        private set
        {
            if (_serverGroup == value)
            {
                return;
            }

            _serverGroup = value;
            // ServerGroupName is computed from the group, so it must be re-announced here along
            // with ServerGroup; without it the bound translated text would keep showing the old
            // group's name.
            NotifyOfPropertyChange(nameof(ServerGroupName));
            NotifyOfPropertyChange(nameof(ServerGroup));
        }
    }

    private string _serverName = string.Empty;
    public string ServerName
    {
        get => _serverName;
        private set
        {
            // Ordinal comparison skips the notification when the same name is set again, so
            // calling WithServer twice with the same string raises PropertyChanged only once.
            if (string.Equals(_serverName, value, StringComparison.Ordinal))
            {
                return;
            }

            _serverName = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    }

    public string ServerGroupName => ServerGroup.GetTranslation();

    public AutoConnectedToSpecialtyViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IVpnConnectionController vpnConnectionController,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo,
        ICurrentNetwork currentNetwork,
        ITranslationProvider translationProvider)
        : base(
            vpnConnectionPauseService,
            vpnConnectionController,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            currentNetwork,
            ipAndIspInfo)
    {
        _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
        _translationProvider = translationProvider;
    }

    /// <summary>
    /// Returns this so setup can chain, as in vm.WithServer(name).WithServerGroup(group).
    /// </summary>
    public AutoConnectedToSpecialtyViewModel WithServer(string serverName)
    {
        ServerName = serverName;
        return this;
    }

    public AutoConnectedToSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
    {
        ServerGroup = serverGroup;
        return this;
    }

    public override async Task Disconnect()
    {
        // The disconnect-click notification is started without being awaited, so the prompt below
        // does not wait for it.
        NotifyOfDisconnectClick().SafeIgnore();

        // A true result from the prompt ends the method and leaves the connection up; only a false
        // result goes on to InitiateDisconnect.
        if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
        {
            return;
        }

        await InitiateDisconnect();
    }

    /// <summary>
    /// A language change alters only the translated text, not the group itself, so only
    /// ServerGroupName is re-announced.
    /// </summary>
    private void OnLanguageChanged(object args, EventArgs eventArgs) =>
        NotifyOfPropertyChange(nameof(ServerGroupName));

    /// <summary>
    /// Removes OnLanguageChanged from the translation provider so that it stops being called once
    /// this view model is disposed.
    /// </summary>
    public void Dispose() =>
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
}
