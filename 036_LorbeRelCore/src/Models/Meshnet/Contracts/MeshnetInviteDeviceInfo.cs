namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// The invitation sent to the API when inviting another user's device to meshnet.
/// </summary>
public class MeshnetInviteDeviceInfo
{
}
