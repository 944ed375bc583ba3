using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection;

/// <summary>
/// Asks the threat protection service's own manager to stop it.
/// </summary>
public interface IWinServiceManagerClient
{
    Task Stop();
}
