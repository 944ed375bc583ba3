/*
 * Contract for connecting when any auto-connect preference is enabled.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Resiliency;

public interface IAutoConnectPreferencesHandler
{
    Task<bool> ConnectIfAnyAutoConnectIsEnabled();
}
