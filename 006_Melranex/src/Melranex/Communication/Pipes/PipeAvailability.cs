namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// Whether the server pipe existed when a call failed.
    /// </summary>
    public enum PipeAvailability
    {
        Unknown,
        Available,
        Unavailable
    }
}
