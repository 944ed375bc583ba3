/*
 * Announces a VPN state change, carrying the UiConnectionState it was created with, fixed for the
 * message's lifetime.
 */
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Messages.Status
{
    public struct VpnStateChangedMessage
    {
        public VpnStateChangedMessage(UiConnectionState sourceUiConnectionState)
        {
            SourceUiConnectionState = sourceUiConnectionState;
        }

        public UiConnectionState SourceUiConnectionState { get; }
    }
}
