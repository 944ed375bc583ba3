using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoConnect;

/// <summary>
/// Refreshes auto-connect state, resetting stored values when needed.
/// </summary>
public interface IAutoConnectManager
{
    /// <summary>
    /// Update autoconnect settings, preferences or values from feature config. Reset values if needed
    /// </summary>
    Task UpdateAutoConnectValues();
}
