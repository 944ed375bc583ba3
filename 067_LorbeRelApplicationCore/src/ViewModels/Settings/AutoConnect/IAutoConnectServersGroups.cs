/*
 * Builds the selectable auto-connect entries: all groups, plus country and category lists, and
 * countries filtered to one server group.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public interface IAutoConnectServersGroups
    {
        Task<IEnumerable<AutoConnectGroup>> Groups();
        Task<List<AutoConnectCountry>> CreateCountriesItems();
        Task<List<AutoConnectCategory>> CreateCategoriesItems();
        /// <summary>
        /// Returns countries rather than categories, narrowed to the given server group.
        /// </summary>
        Task<List<AutoConnectCountry>> CreateCategoriesItemsByServerGroup(ServerGroup serverGroup);
    }
}
