/*
 * Builds the auto-connect entries for a server category. A dedicated-IP category yields its
 * servers sorted by name. Any other category yields a fastest-server entry; if the category has
 * subgroups, a label separator and one entry per country subgroup follow, in name order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectCategory : AutoConnectGroup
    {
        private readonly ICategoryServerGroup _category;

        public AutoConnectCategory(ICategoryServerGroup group)
            : base(group.Name, group.Name, GetGroupId(group))
        {
            _category = group;
        }

        /// <summary>
        /// Yields null when the group is not a Category, because the cast fails and the
        /// null-conditional stops there.
        /// </summary>
        private static string GetGroupId(ICategoryServerGroup group)
        {
            return (group as Category)?.ServerGroup.ToString();
        }

        private async Task<IEnumerable<AutoConnectGroupItem>> GetDedicatedIpItems()
        {
            return
                (await _category.Servers()).ToList()
                    .Select(s => new AutoConnectServer(s.Describe()))
                    .OrderBy(s => s.Name);
        }

        public override async Task<IEnumerable<AutoConnectGroupItem>> GetItems()
        {
            // Only a Category whose server group is dedicated IP takes this branch; a non-Category
            // group has a null id and takes the general path below.
            if (GetGroupId(_category) == ServerGroup.DedicatedIpServers.ToString())
            {
                return await GetDedicatedIpItems();
            }

            var secondaryCountryGroups =
                (await _category.Groups()).OrderBy(country => country.Name).ToList();

            var groupItems = new List<AutoConnectGroupItem>
                             {
                                 new AutoConnectBestServerItem(_category.Name, GetGroupId(_category))
                             };
            if (secondaryCountryGroups.Any())
            {
                groupItems.Add(new AutoConnectLabelItem());
                foreach (var group in secondaryCountryGroups)
                {
                    // Subgroups that are not country groups are skipped, so the separator can end
                    // up with no country entries after it.
                    if (group is ICategoryCountryGroup countryGroup)
                    {
                        groupItems.Add(new AutoConnectSecondaryCountryGroup(countryGroup.Name, countryGroup.CountryCode));
                    }
                }
            }

            return groupItems;
        }
    }
}
