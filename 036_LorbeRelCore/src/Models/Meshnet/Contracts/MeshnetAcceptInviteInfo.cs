namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// This device's details sent to the API when accepting a meshnet invitation.
/// </summary>
public class MeshnetAcceptInviteInfo
{
}
