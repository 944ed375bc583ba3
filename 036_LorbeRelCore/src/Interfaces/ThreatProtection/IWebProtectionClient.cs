namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Web protection in the threat protection service: the URL protection calls, under the web
    /// protection name the registrations use.
    /// </summary>
    public interface IWebProtectionClient : IUrlProtectionClient
    {
        Task<string> GetLibmanglerVersion();
    }
}
