/*
 * UI notification reporting whether the VPN connection feature is busy; IsBusy can still be
 * changed after construction.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.SecurityScore
{
    /// <summary>Represent VpnConnection feature changed</summary>
    public struct VpnConnectionFeatureStateChanged(bool isBusy) : IUiEvent, INotification
    {
        public bool IsBusy { get; set; } = isBusy;
    }

}
