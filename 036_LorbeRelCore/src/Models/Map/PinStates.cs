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
        Dimmed
    }
}
