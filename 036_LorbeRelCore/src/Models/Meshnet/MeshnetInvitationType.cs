namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// Direction of a meshnet invitation; a sent invite keeps the default. Received is the older name
/// of Incoming.
/// </summary>
public enum MeshnetInvitationType
{
    Outgoing,
    Incoming,
    Received = Incoming
}
