/*
 * Reads and writes the StoredRecent array asynchronously, with a Cached RecentServersConfig.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IRecentServersConfigStore
{
    RecentServersConfig Cached { get; }
    Task<LorbeRel.Core.Models.RecentsServers.StoredRecent[]> GetRecents();
    Task SetRecents(LorbeRel.Core.Models.RecentsServers.StoredRecent[] value);
}
