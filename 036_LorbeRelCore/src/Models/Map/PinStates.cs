namespace LorbeRel.Core.Models.Map
{
    /// <summary>
    /// Visual states a map pin can take.
    /// </summary>
    public enum PinStates
    {
        Disconnected,
        Connected,
        Connecting,
        Dimmed,

        // Members the application's callers use (030's pin Z-index converter)
        Default,
        Highlighted,
        Selected
    }
}
