using System.Net;

namespace LorbeRel.Service.Meshnet
{
    /// <summary>
    /// The relay servers meshnet last reported, which the leak rules let through.
    /// </summary>
    public interface IDerpServersRepository
    {
        void SetDerpServers(IPAddress[] derpServers);

        IPAddress[] Get(int count);
    }
}
