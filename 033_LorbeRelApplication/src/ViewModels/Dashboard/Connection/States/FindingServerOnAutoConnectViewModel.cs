/*
 * A connecting-state view model used while a server is found for auto-connect. It changes Cancel
 * to first show a message box about auto-connect on untrusted Wi-Fi.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class FindingServerOnAutoConnectViewModel : BaseConnectingViewModel
{
    private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

    public FindingServerOnAutoConnectViewModel(
        IEventFacade eventFacade,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IVpnConnectionController vpnConnectionController)
        : base(eventFacade, vpnConnectionController)
    {
        _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
    }

    public override async Task Cancel()
    {
        NotifyOfCancelClick();

        // A true result ends the method here and leaves the connection attempt running; only a
        // false result goes on to InitiateCancel.
        if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
        {
            return;
        }

        await InitiateCancel();
    }
}
