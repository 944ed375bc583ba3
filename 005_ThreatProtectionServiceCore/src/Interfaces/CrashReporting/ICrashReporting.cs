namespace ThreatProtectionService.Core.Interfaces.CrashReporting
{
    /// <summary>
    /// Sends an exception to every crash reporting client.
    /// </summary>
    public interface ICrashReporting
    {
        Task SendException(Exception exception);

        /// <summary>
        /// For an exception that ends the process: reports and flushes within the timeout.
        /// </summary>
        Task SendFatalException(Exception exception, TimeSpan timeout);
    }
}
