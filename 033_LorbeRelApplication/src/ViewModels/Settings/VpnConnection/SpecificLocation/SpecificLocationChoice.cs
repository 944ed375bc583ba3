using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Models.Servers;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;

/// <summary>
/// Captures a concrete location pick — the <see cref="ServerGroup"/> the pick was made in, a country,
/// an optional city and an optional ISO2 country code.
/// City = null means "all of the country".
/// </summary>
public sealed record SpecificLocationChoice(
    ServerGroup ServerGroup,
    int? CountryId,
    int? CityId,
    string? CountryCode = null);

public static class SpecificLocationChoices
{
    /// <summary>
    /// Converts a connection target into a choice, or null when the target isn't a location
    /// that can be picked. A single-city country resolves to its only city.
    /// </summary>
    public static SpecificLocationChoice? ToChoice(IConnectionTarget? target)
    {
        switch (target)
        {
            case FastestCity fastest:
                return new SpecificLocationChoice(
                    ServerGroup.None,
                    fastest.Country.CountryId,
                    null,
                    fastest.Country.CountryCode);
            case City city:
                return new SpecificLocationChoice(
                    ServerGroup.None,
                    city.CountryId,
                    city.CityId,
                    city.CountryCode);
            // A country with exactly one city becomes a choice of that city. A null entry falls
            // back to a country-wide choice.
            case Country { Cities: { Count: 1 } } country:
            {
                var city = country.Cities[0];
                return city is not null
                    ? new SpecificLocationChoice(
                        ServerGroup.None,
                        country.CountryId,
                        city.CityId,
                        country.CountryCode)
                    : new SpecificLocationChoice(ServerGroup.None, country.CountryId, null, country.CountryCode);
            }
            // Reached for countries with zero or several cities, which stay country-wide.
            case Country country:
                return new SpecificLocationChoice(ServerGroup.None, country.CountryId, null, country.CountryCode);
            case Server server:
                return ToChoice(ServerGroup.None, server);
            case SpecialityFastestCountry fastestSpeciality:
                // The fastest country in a speciality group has no country or city, only the
                // group.
                return new SpecificLocationChoice(fastestSpeciality.Group, null, null);
            case SpecialityFastestCity fastestSpecialityCity:
                return new SpecificLocationChoice(
                    fastestSpecialityCity.Group,
                    fastestSpecialityCity.Country.Country.CountryId,
                    null,
                    fastestSpecialityCity.Country.Country.CountryCode);
            case SpecialityCity specialityCity:
                return new SpecificLocationChoice(
                    specialityCity.Group,
                    specialityCity.City.CountryId,
                    specialityCity.City.CityId,
                    specialityCity.City.CountryCode);
            // This is the speciality form of the single-city rule, so it has to come before the
            // general SpecialityCountry case.
            case SpecialityCountry { SpecialityCities: { Count: 1 } } country:
            {
                var onlyCity = country.SpecialityCities[0];
                return onlyCity is not null
                    ? new SpecificLocationChoice(
                        country.Group,
                        country.Country.CountryId,
                        onlyCity.City.CityId,
                        country.Country.CountryCode)
                    : new SpecificLocationChoice(country.Group, country.Country.CountryId, null, country.Country.CountryCode);
            }
            case SpecialityCountry specialityCountry:
                return new SpecificLocationChoice(
                    specialityCountry.Group,
                    specialityCountry.Country.CountryId,
                    null,
                    specialityCountry.Country.CountryCode);
            case SpecialityServer specialityServer:
                return ToChoice(specialityServer.Group, specialityServer.Server);
            default:
                return null;
        }
    }

    /// <summary>Whether the target is the saved location.</summary>
    /// <remarks>
    /// Servers never match. A saved country-wide choice also matches a single-city country target,
    /// whose own choice resolves to its only city.
    /// </remarks>
    public static bool IsSaved(SpecificLocationChoice? saved, IConnectionTarget? target)
    {
        // Server targets are excluded before any comparison, so they never match even when their
        // metadata points at the saved place.
        if (saved is not null && target is not null and not Server and not SpecialityServer && ToChoice(target) is { } live)
        {
            if (IsSameLocation(live, saved))
            {
                return true;
            }

            // A single-city country target resolves to its city, so it would miss a country-wide
            // saved choice. Dropping the city covers that case, for example saved (None, 5, null)
            // against a single-city country 5 whose city is 9.
            return saved.CityId is null
                && IsSingleCityCountry(target)
                && IsSameLocation(live with { CityId = null }, saved);
        }

        return false;
    }

    /// <summary>
    /// Whether a multi-city country target holds the saved location: the same group and country,
    /// and either a country-wide saved choice or a saved city among the target's cities.
    /// </summary>
    public static bool ContainsSavedLocation(SpecificLocationChoice? saved, IConnectionTarget? target)
    {
        // A saved choice with no country, such as a fastest speciality country, is never held by
        // any country target.
        if (saved?.CountryId is not { } savedCountryId)
        {
            return false;
        }

        return target switch
        {
            Country { Cities.Count: > 1 } country => saved.ServerGroup is ServerGroup.None
                && country.CountryId == savedCountryId
                && HoldsSavedCity(country.Cities, saved.CityId),
            SpecialityCountry { SpecialityCities.Count: > 1 } country => saved.ServerGroup == country.Group
                && country.Country.CountryId == savedCountryId
                && HoldsSavedCity(country.SpecialityCities.Select(x => x.City), saved.CityId),
            _ => false,
        };
    }

    /// <summary>Whether the cities contain the saved city — a country-wide saved choice holds every city.</summary>
    private static bool HoldsSavedCity(IEnumerable<City> cities, int? savedCityId)
        => savedCityId is not { } cityId || cities.Any(x => x.CityId == cityId);

    /// <summary>Compares the group, country and city of two choices.</summary>
    private static bool IsSameLocation(SpecificLocationChoice a, SpecificLocationChoice b)
        => a.ServerGroup == b.ServerGroup && a.CountryId == b.CountryId && a.CityId == b.CityId;

    /// <summary>Whether the target represents a one-city country.</summary>
    private static bool IsSingleCityCountry(IConnectionTarget? target) => target switch
    {
        Country { Cities.Count: 1 } => true,
        SpecialityCountry { SpecialityCities.Count: 1 } => true,
        _ => false,
    };

    /// <summary>The choice of a server's metadata in the given group, or null when it carries no metadata.</summary>
    private static SpecificLocationChoice? ToChoice(ServerGroup group, Server server)
    {
        // The server's own country and city come from its metadata, paired with the group it was
        // picked in.
        return server.Description?.MetaData is { } metaData
            ? new SpecificLocationChoice(group, metaData.CountryId, metaData.CityId, metaData.CountryCode)
            : null;
    }
}
