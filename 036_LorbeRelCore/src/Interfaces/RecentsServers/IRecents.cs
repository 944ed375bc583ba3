using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.RecentsServers;

/// <summary>
/// The saved recents, resolved against the current server list.
/// </summary>
public interface IRecents
{
    Task<IEnumerable<IRecent>> Get();
}
