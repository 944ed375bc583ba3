namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// The invited device is already in this user's meshnet.
    /// </summary>
    public struct MeshnetPeerAlreadyExistMessage
    {
    }
}
