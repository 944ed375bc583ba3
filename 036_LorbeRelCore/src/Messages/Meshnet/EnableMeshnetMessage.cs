namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// Meshnet is to be turned on.
    /// </summary>
    public struct EnableMeshnetMessage
    {
    }
}
