/*
 * Backs the view shown when disconnected on a trusted Wi-Fi network, offering an Untrust action
 * that untrusts the currently connected network and then announces the trust change.
 */
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class DisconnectedWithTrustedNetworkViewModel : BaseDisconnectedViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly ITrustedWifiManager _trustedWifiManager;

    public bool IsBusy
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }

    public DisconnectedWithTrustedNetworkViewModel(
        IEventFacade eventFacade,
        ITrustedWifiManager trustedWifiManager,
        IIPAndIspInfo ipAndIspInfo)
        : base(ipAndIspInfo)
    {
        _eventFacade = eventFacade;
        _trustedWifiManager = trustedWifiManager;
    }

    /// <summary>
    /// The steps run in order: IsBusy is raised, the connected network's SSID is read and passed to
    /// UntrustWifi, and only after that completes is NetworkTrustStatusChangedMessage(true)
    /// published and IsBusy cleared.
    /// </summary>
    public async Task Untrust()
    {
        IsBusy = true;

        await _trustedWifiManager.UntrustWifi(new Wifi(await _trustedWifiManager.GetConnectedWifiNetworkSSID()));

        _eventFacade.PublishAndForget(new NetworkTrustStatusChangedMessage(true));

        IsBusy = false;
    }
}
