/*
 * A recent-connection entry for a Meshnet peer. It adds the peer's operating system type to what
 * SidePanelRecentViewModel already shows.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class SidePanelRecentMeshnetViewModel : SidePanelRecentViewModel
    {
        /// <summary>
        /// Its own reference, because the base class keeps its copy private.
        /// </summary>
        private readonly Recent _recent;
        
        public SidePanelRecentMeshnetViewModel(Recent recent, IVpnConnectionController vpnConnectionController,
            SidePanelGroupDescriptor group, IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator)
            : base(recent, vpnConnectionController, group, meshnetTrafficRoutingValidator)
        {
            _recent = recent;
        }
        
        /// <summary>
        /// Null when the recent has no connect parameters or no direct server to connect to.
        /// </summary>
        public MeshnetOsType? MeshnetOsType => _recent.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.MeshnetOsType;
    }
}
