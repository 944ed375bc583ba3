/*
 * Chooses which of six assignable DataTemplates renders each item in the grouped server list,
 * based on the item's runtime type. Country-like items get the multi-city template only when they
 * hold more than one city. Any type no arm matches falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public sealed class GroupedServerListTemplateSelector : DataTemplateSelector
{
    public DataTemplate CityTemplate { get; set; }
    public DataTemplate ServerTemplate { get; set; }
    public DataTemplate SingleCityCountryTemplate { get; set; }
    public DataTemplate MultiCityCountryTemplate { get; set; }
    public DataTemplate FastestCityTemplate { get; set; }
    public DataTemplate GlobalFastestServerTemplate { get; set; }

    /// <summary>
    /// Switch arms are tested top to bottom and the first match wins, so SpecialityFastestCountry
    /// is checked before SpecialityCountry and Country. City counts pick the country template: 2
    /// cities give MultiCityCountryTemplate, while 1 or 0 give SingleCityCountryTemplate.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
        => item switch
        {
            SpecialityFastestCountry => GlobalFastestServerTemplate,
            SpecialityCountry countryWithSpecialities => countryWithSpecialities.SpecialityCities.Count > 1
                ? MultiCityCountryTemplate
                : SingleCityCountryTemplate,
            Country country => country.Cities.Count > 1
                ? MultiCityCountryTemplate
                : SingleCityCountryTemplate,
            FastestCity or SpecialityFastestCity => FastestCityTemplate,
            City or SpecialityCity => CityTemplate,
            Server or SpecialityServer => ServerTemplate,
            _ => base.SelectTemplate(item, container)
        };
}
