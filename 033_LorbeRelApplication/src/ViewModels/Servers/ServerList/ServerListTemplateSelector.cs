/*
 * Picks the data template the server list uses for each item, based on the item's runtime type.
 * The switch arms are tried in order and the first match wins. Countries and speciality countries
 * choose between the multi-city and no-cities templates by how many cities they hold. Fastest-city
 * entries of both kinds share one template. A plain City falls back to NoCitiesTemplate when
 * CityTemplate is unset. Any other item goes to the base selector, which returns null.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using System.Windows;
using System.Windows.Controls;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

/// <summary>
/// Selects a datatemplate for the listbox.
/// </summary>
public sealed class ServerListTemplateSelector : DataTemplateSelector
{
    public DataTemplate NoCitiesTemplate { get; set; }

    public DataTemplate MultiCityTemplate { get; set; }

    public DataTemplate ServerTemplate { get; set; }

    public DataTemplate GlobalFastestServerTemplate { get; set; }

    public DataTemplate FastestCityTemplate { get; set; }

    public DataTemplate SpecialtyCityTemplate { get; set; }

    public DataTemplate CityTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object? vpnTarget, DependencyObject container)
    {
        // Example: a country with one city, or none, gets NoCitiesTemplate, and one with two
        // cities gets MultiCityTemplate. The same threshold applies to a speciality country's
        // SpecialityCities.
        return vpnTarget switch
        {
            SpecialityFastestCountry _ => GlobalFastestServerTemplate,
            SpecialityCountry specialityCountry => specialityCountry.SpecialityCities.Count > 1 ? MultiCityTemplate : NoCitiesTemplate,
            Country country => country.Cities.Count > 1 ? MultiCityTemplate : NoCitiesTemplate,
            SpecialityFastestCity _ => FastestCityTemplate,
            FastestCity _ => FastestCityTemplate,
            SpecialityCity _ => SpecialtyCityTemplate,
            City _ => CityTemplate ?? NoCitiesTemplate,
            Server _ => ServerTemplate,
            _ => base.SelectTemplate(vpnTarget, container)
        };
    }
}
