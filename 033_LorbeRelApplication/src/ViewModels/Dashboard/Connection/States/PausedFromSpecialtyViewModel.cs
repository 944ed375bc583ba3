/*
 * A paused-state view model that records a server group, passing every pause, timer, translation
 * and auto-connect dependency to BasePausedViewModel through the constructor. The group starts as
 * ServerGroup.P2P and is replaced through WithServerGroup, which returns the instance for
 * chaining.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class PausedFromSpecialtyViewModel : BasePausedViewModel
{
    public ServerGroup ServerGroup
    {
        get;
        private set
        {
            // An unchanged group returns early. Unlike the connected and connecting specialty
            // views, there is no translated group name here, so only ServerGroup itself is
            // announced.
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ServerGroup));
        }
    } = ServerGroup.P2P;

    public PausedFromSpecialtyViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        ITranslationProvider translationProvider,
        IAutoConnectResolver autoConnectResolver,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IPAndIspInfo ipAndIspInfo)
        : base(
            vpnConnectionPauseService,
            eventFacade,
            connectionPauseTimerService,
            translationProvider,
            autoConnectResolver,
            autoConnectOnUntrustedWifiMessageBoxes,
            ipAndIspInfo)
    {
    }

    public PausedFromSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
    {
        ServerGroup = serverGroup;

        return this;
    }
}
