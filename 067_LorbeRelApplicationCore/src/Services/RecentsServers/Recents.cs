/*
 * Rebuilds the recent-connections list from the entries saved in settings. Get loads all servers,
 * server groups and exit-node servers up front. It then collects the country subgroups of every
 * Category group. Each saved entry is matched by its type and Id to a live object and wrapped in
 * the matching recent type. An entry with no match is skipped, and the resulting list is reversed.
 * AddPopularCountries adds groups that match the repository's popular country names to a given
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.Settings;
using Category = LorbeRel.Application.Core.Services.Servers.Category;
using CategoryCountry = LorbeRel.Application.Core.Services.Servers.CategoryCountry;
using LorbeRel.Shared;
using IExitNodesServers = LorbeRel.Core.Interfaces.Meshnet.IExitNodesServers;

namespace LorbeRel.Application.Core.Services.RecentsServers
{
    public class Recents : IRecents
    {
        private readonly IAppSettingsManager _settings;
        private readonly IServers _servers;
        private readonly IServerGroups _groups;
        /// <summary>
        /// Passed unchanged to each RecentQuickConnect that Get creates.
        /// </summary>
        private readonly Current<IServerGroup> _standardServers;
        private readonly IExitNodesServers _exitNodesServers;
        private readonly IPopularCountriesRepository _popularCountriesRepository;

        public Recents(IAppSettingsManager settings, IServers servers, IServerGroups groups,
            Current<IServerGroup> standardServers, IExitNodesServers exitNodesServers,
            IPopularCountriesRepository popularCountriesRepository)
        {
            _settings = settings;
            _servers = servers;
            _groups = groups;
            _standardServers = standardServers;
            _exitNodesServers = exitNodesServers;
            _popularCountriesRepository = popularCountriesRepository;
        }

        public async Task<IEnumerable<IRecent>> Get()
        {
            var groupCountries = new List<IServerGroup>();

            // Each source is materialized once with ToArray, so the repeated lookups in the loop
            // below do not re-enumerate or re-await it.
            var savedRecents = _settings.Recents().ToArray();
            var servers = (await _servers.Servers()).ToArray();
            var groups = (await _groups.Groups()).ToArray();
            var exitNodesServers = (await _exitNodesServers.Servers()).ToArray();

            var recents = new List<IRecent>(savedRecents.Length);

            // Only Category groups contribute subgroups; these form the pool searched for
            // GroupCountry entries.
            foreach (var group in groups.Where(l => l is Category))
            {
                groupCountries.AddRange(await group.Groups());
            }

            foreach (var recent in savedRecents)
            {
                switch (recent.Type)
                {
                    case RecentType.Server:
                        // Server entries are matched on the numeric Id from the server's
                        // description.
                        var server = servers.FirstOrDefault(s => s.Describe().Id == recent.Id);
                        
                        // A saved server that no longer exists is left out of the result; the
                        // entry itself stays in settings.
                        if (server == null)
                        {
                            continue;
                        }

                        recents.Add(new RecentServer(_settings, server, server.Describe()));
                        break;
                    case RecentType.QuickConnect:
                        // Quick connect entries need no lookup, so the saved Id is not used.
                        recents.Add(new RecentQuickConnect(_settings, _standardServers));
                        break;
                    case RecentType.GroupCountry:
                        // For group-country entries, the saved Id is the deterministic hash of the
                        // country's region display name, and the first CategoryCountry whose hash
                        // matches is used.
                        var rGroup = groupCountries.FirstOrDefaultOfType<CategoryCountry>(s =>
                            UserNameProvider.GetDeterministicHashCode(s.ToRegionDisplayName()) == recent.Id);

                        if (rGroup == null)
                        {
                            continue;
                        }

                        recents.Add(new RecentGroupCountry(_settings, rGroup));
                        break;
                    case RecentType.MeshnetServer:
                        // Meshnet entries are matched by description Id against the exit-node
                        // servers loaded above.
                        var meshnetServer = exitNodesServers.FirstOrDefault(s => s.Describe().Id == recent.Id);

                        if (meshnetServer == null)
                        {
                            continue;
                        }

                        recents.Add(new RecentMeshnetItem(_settings, meshnetServer, meshnetServer.Describe()));
                        break;
                    default:
                        // Every other type is treated as a plain group whose saved Id is the
                        // deterministic hash of the group's Name; groups with no match are
                        // skipped.
                        var group = groups.FirstOrDefault(g => UserNameProvider.GetDeterministicHashCode(g.Name) == recent.Id);
                        if (group != null)
                        {
                            recents.Add(new RecentGroup(_settings, group));
                        }
                        break;
                }
            }

            // The order is reversed, so saved entries [A, B, C] come back as [C, B, A].
            recents.Reverse();

            return recents;
        }

        /// <summary>
        /// Each popular country name is matched case-insensitively to a group name, and each match
        /// is added to the caller's set as a RecentGroup. The returned list is a copy of that whole
        /// set.
        /// </summary>
        private async Task<List<IRecent>> AddPopularCountries(IServerGroup[] groups, HashSet<IRecent> recents)
        {
            var popularCountries = await _popularCountriesRepository.GetPopularCountries();

            foreach (var popularCountry in popularCountries)
            {
                var popularGroup = groups.FirstOrDefault(g => g.Name.EqualsIgnoringCase(popularCountry));
                if (popularGroup != null)
                {
                    recents.Add(new RecentGroup(_settings, popularGroup));
                }
            }

            return recents.ToList();
        }
    }
}
