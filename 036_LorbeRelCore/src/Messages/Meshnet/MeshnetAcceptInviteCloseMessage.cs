namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// Close the accept-invitation modal.
    /// </summary>
    public struct MeshnetAcceptInviteCloseMessage
    {
    }
}
