namespace ThreatProtectionService.Core.Interfaces
{
    /// <summary>
    /// One protection feature of the service; the service stops each of them on exit.
    /// </summary>
    public interface IThreatProtectionService
    {
        bool IsStarted { get; }

        Task Stop();

        void SetToken(string token);
    }
}
