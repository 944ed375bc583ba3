using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Asks the threat protection service to stop itself.
    /// </summary>
    public interface IWinServiceManagerClient
    {
        Task Stop();
    }
}
