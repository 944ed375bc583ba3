namespace LorbeRel.Core.Messages.Meshnet
{
    /// <summary>
    /// Show the meshnet main window.
    /// </summary>
    public struct ShowMeshnetMainWindowConductorMessage
    {
    }
}
