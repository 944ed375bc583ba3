/*
 * Async store for the service settings, with one getter and one setter per setting. The three
 * settings objects and the update channel come back nullable, so callers must handle an absent
 * value, while the boolean flags always yield a value.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.Contracts.Models;

public interface IServiceSettingsStore
{
    /// <summary>
    /// A synchronously readable ServiceSettings snapshot alongside the async accessors.
    /// </summary>
    ServiceSettings Cached { get; }

    Task<KillSwitchSettings?> GetKillSwitch();
    Task SetKillSwitch(KillSwitchSettings value);

    Task<InternetKillSwitchSettings?> GetInternetKillSwitch();
    Task SetInternetKillSwitch(InternetKillSwitchSettings value);

    Task<SplitTunnelingSettings?> GetSplitTunneling();
    Task SetSplitTunneling(SplitTunnelingSettings value);

    Task<bool> GetIsLocalNetworkBlockEnabled();
    Task SetIsLocalNetworkBlockEnabled(bool value);

    Task<string?> GetUpdateChannel();
    Task SetUpdateChannel(string value);

    Task<bool> GetAllowIncomingConnections();
    Task SetAllowIncomingConnections(bool value);

    Task<bool> GetIsMeshnetWindowsMultiUserTurnOffEnabled();
    Task SetIsMeshnetWindowsMultiUserTurnOffEnabled(bool value);

    Task<bool> GetIsPostQuantumCryptographyEnabled();
    Task SetIsPostQuantumCryptographyEnabled(bool value);
}
