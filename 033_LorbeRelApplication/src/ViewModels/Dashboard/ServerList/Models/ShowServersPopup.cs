/*
 * An event object holding one VPN target, set in the constructor and replaceable later through its
 * public setter.
 */
using MediatR;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;

public class ShowServersPopup : IBaseEvent
{
    public ShowServersPopup(IVpnTarget vpnTarget)
    {
        VpnTarget = vpnTarget;
    }

    public IVpnTarget VpnTarget { get; set; }
}
