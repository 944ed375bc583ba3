using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The recent servers of the "RecentServers" section.
/// </summary>
[ConfigDto(Key = "local", Prefix = "RecentServers")]
public class RecentServersConfig
{
    public StoredRecent[] Recents { get; set; }
}
