/*
 * Turns a flat sequence of servers into City view models. Servers are grouped by city and country
 * names, country code, and city and country ids. Descriptive fields come from the first server in
 * each group that has a non-empty value. Display names are translated only when the current
 * feature config enables it.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Collections;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ServerListGrouping : IServerListGrouping
{
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

    public ServerListGrouping(
        ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    {
        _locationNameTranslator = locationNameTranslator;
        _featureConfig = featureConfig;
    }

    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    /// <summary>
    /// Two servers with the same city name but different CityId values produce two City entries.
    /// Each City keeps its group's servers in their input order.
    /// </summary>
    public City[] GroupIntoCities(IEnumerable<Server> servers)
    {
        return servers
            .GroupBy(s => (s.CityName, s.CountryName, s.CountryCode, s.Description.MetaData.CityId, s.Description.MetaData.CountryId))
            .Select(cityGroup =>
            {
                // Computed once so that DisplayName and CityCode use the same code.
                var cityCode = FirstNonEmpty(cityGroup, s => s.Description?.MetaData.CityCode);
                return new City
                {
                    CityId = cityGroup.Key.CityId,
                    CountryId = cityGroup.Key.CountryId,
                    Name = cityGroup.Key.CityName,
                    DisplayName = CityName(cityCode, cityGroup.Key.CityName),
                    CountryName = cityGroup.Key.CountryName,
                    CountryCode = cityGroup.Key.CountryCode,
                    CityCode = cityCode,
                    SubdivisionName = FirstNonEmpty(cityGroup, s => s.Description?.MetaData.SubdivisionName),
                    SubdivisionCode = FirstNonEmpty(cityGroup, s => s.Description?.MetaData.SubdivisionCode),
                    Servers = new ObservableRangeCollection<Server>(cityGroup)
                };
            }).ToArray();
    }

    /// <summary>
    /// CurrentValue is read on each call, so a config change applies to the next grouping without
    /// recreating this class.
    /// </summary>
    private string CityName(string? cityCode, string fallback)
    {
        return IsTranslationEnabled ? _locationNameTranslator.City(cityCode, fallback) : fallback;
    }

    /// <summary>
    /// Returns null when every selected value is null or empty, including for a group whose servers
    /// all lack the field.
    /// </summary>
    private static string FirstNonEmpty(IEnumerable<Server> servers, System.Func<Server, string?> selector)
    {
        return servers.Select(selector)
            .FirstOrDefault(value => !string.IsNullOrEmpty(value));
    }
}
