namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// A meshnet invitation as the API lists it (sent or received).
/// </summary>
public class MeshnetInvitationMap
{
}
