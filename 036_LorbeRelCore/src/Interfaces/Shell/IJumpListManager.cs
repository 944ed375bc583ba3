using System.Threading.Tasks;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Interfaces.Shell;

/// <summary>
/// The taskbar jump list of the app: its recents category and the state shown on the server
/// entries.
/// </summary>
public interface IJumpListManager
{
    /// <summary>
    /// Marks the entry of the named server with the connection state.
    /// </summary>
    void UpdateServerStates(string serverName, VpnState state);

    /// <summary>
    /// Replaces the recents category with the given recents, newest first.
    /// </summary>
    Task RebuildRecents(Recent[] recents);
}
