namespace ObteMex.Buttons
{
    /// <summary>
    /// The connection state a connect button shows.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connected,
        Connecting,
        Disconnecitng,
    }
}
