namespace Liberation.Diagnostics.Internal.Reset
{
    /// <summary>
    /// Ends any OpenVPN processes left running by the app.
    /// </summary>
    internal class OpenVpnShutdown
    {
        public void Shutdown(string openVpnExeName) => ProcessKiller.KillAll(openVpnExeName);
    }
}
