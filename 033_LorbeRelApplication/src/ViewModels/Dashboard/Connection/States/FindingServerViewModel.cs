/*
 * A plain connecting-state view model that adds no members and only passes its two dependencies to
 * BaseConnectingViewModel.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class FindingServerViewModel : BaseConnectingViewModel
{
    public FindingServerViewModel(
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController)
        : base(eventFacade, vpnConnectionController)
    {
    }
}
