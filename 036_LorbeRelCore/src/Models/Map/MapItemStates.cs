namespace LorbeRel.Core.Models.Map
{
    /// <summary>
    /// Members take implicit values from zero in declaration order.
    /// </summary>
    public enum MapItemStates
    {
        Disconnected,
        Connected,
        Connecting,

        // Members the application's callers use
        Normal
    }
}
