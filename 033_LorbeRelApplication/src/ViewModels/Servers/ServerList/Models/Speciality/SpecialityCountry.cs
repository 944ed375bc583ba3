/*
 * Builds a single-group view of a country: the source is cloned keeping only the cities and
 * servers in that group, and each remaining city is wrapped with the group.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

[DataTemplate("SpecialityCountry")]
public class SpecialityCountry : IVpnTarget, IConnectionTarget
{
    /// <summary>
    /// Tells the compiler that this constructor sets Country and Group, so callers do not need an
    /// object initializer.
    /// </summary>
    [SetsRequiredMembers]
    public SpecialityCountry(Country sourceCountry, ServerGroup group)
    {
        var country = sourceCountry.CloneWithFilteredCities(group);
        Group = group;
        Country = country;
        var specialityCities = country.Cities.Select(city => new SpecialityCity { Group = group, City = city })
            .ToArray();

        SpecialityCities = new ObservableRangeCollection<SpecialityCity>(specialityCities);
    }

    /// <summary>
    /// Lets subclasses start with an empty SpecialityCities list; Country and Group still have to
    /// be set at init.
    /// </summary>
    protected SpecialityCountry()
    {
        SpecialityCities = new ObservableRangeCollection<SpecialityCity>();
    }

    public required Country Country { get; init; }

    public ObservableRangeCollection<SpecialityCity> SpecialityCities { get; init; }

    public required ServerGroup Group { get; init; }

    public override string ToString() => string.Empty;
}
