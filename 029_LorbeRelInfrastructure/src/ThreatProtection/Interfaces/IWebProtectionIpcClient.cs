namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// IPC client for the threat protection service's web protection: the URL protection calls,
    /// under the web protection name the registrations use.
    /// </summary>
    public interface IWebProtectionIpcClient : IUrlProtectionIpcClient
    {
        Task<string> GetLibmanglerVersion();
    }
}
