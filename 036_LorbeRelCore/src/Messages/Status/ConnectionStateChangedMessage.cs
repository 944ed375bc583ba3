/*
 * Struct message holding one read-only VpnState, so each copy passed around carries its own value.
 */
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Status;

public struct ConnectionStateChangedMessage
{
    public VpnState State { get; }

    public ConnectionStateChangedMessage(VpnState state)
    {
        State = state;
    }
}
