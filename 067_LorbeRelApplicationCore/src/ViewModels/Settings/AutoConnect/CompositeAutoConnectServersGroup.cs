/*
 * Builds the ordered list of auto-connect choices. Quick connect comes first, then the server
 * categories sorted by name. If any countries exist, a label group follows and then the countries
 * sorted by name. The category and country providers are read through Current<T>.Value() on each
 * call, and each group from them is wrapped in an auto-connect item.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class CompositeAutoConnectServersGroup : IAutoConnectServersGroups
    {
        private readonly Current<ICategoriesServerGroups> _categories;
        private readonly Current<ICountriesServerGroups> _countries;

        public CompositeAutoConnectServersGroup(
            Current<ICategoriesServerGroups> categories,
            Current<ICountriesServerGroups> countries)
        {
            _categories = categories;
            _countries = countries;
        }

        public async Task<IEnumerable<AutoConnectGroup>> Groups()
        {
            // Quick connect is added unconditionally, so the list is never empty.
            var items = new List<AutoConnectGroup> {new AutoConnectQuickConnectGroup()};
            var categoriesGroup = (await CreateCategoriesItems()).ToList();
            var countries = await CreateCountriesItems();

            if (categoriesGroup.Any())
            {
                items.AddRange(categoriesGroup);
            }

            // The label is added only when countries follow it. With no countries, the list ends
            // after the categories.
            if (countries.Any())
            {
                items.Add(new AutoConnectLabelGroup());
                items.AddRange(countries);
            }

            return items;
        }

        public async Task<List<AutoConnectCountry>> CreateCountriesItems() =>
            (await _countries.Value().Groups())
            .OrderBy(g => g.Name)
            .Select(c => new AutoConnectCountry(c))
            .ToList();

        public async Task<List<AutoConnectCategory>> CreateCategoriesItems() =>
            (await _categories.Value().Groups())
            .OrderBy(g => g.Name)
            .Select(c => new AutoConnectCategory(c))
            .ToList();

        /// <summary>
        /// Despite its name, this returns country items taken from the countries provider, limited
        /// to the given server group and sorted by name.
        /// </summary>
        public async Task<List<AutoConnectCountry>> CreateCategoriesItemsByServerGroup(ServerGroup serverGroup) =>
            (await _countries.Value().GroupsByServerGroup(serverGroup))
            .OrderBy(g => g.Name)
            .Select(c => new AutoConnectCountry(c))
            .ToList();
    }
}
