namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// The meshnet DNS (magic DNS) priority setting changed.
    /// </summary>
    public struct MeshnetMagicDnsPriorityChangedMessage
    {
    }
}
