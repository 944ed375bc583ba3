namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// Show the screen saying meshnet is no longer available.
    /// </summary>
    public struct ShowMeshnetDeprecatedScreenMessage
    {
    }
}
