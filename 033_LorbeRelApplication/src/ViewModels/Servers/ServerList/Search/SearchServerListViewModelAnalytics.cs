/*
 * Turns search-overlay actions into analytics button clicks. SendConnectAnalytics picks a form
 * name, and an optional value, from the runtime type of the connection target. Speciality targets
 * take their form from their server group. A target with no matching case logs a warning and sends
 * nothing. A submitted search query is cut to 50 characters before it is sent.
 */
using System;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Servers;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

public sealed class SearchServerListViewModelAnalytics : ISearchServerListViewModelAnalytics
{
    /// <summary>
    /// Cap on the query text sent to analytics; an 80-character query sends only its first 50
    /// characters.
    /// </summary>
    private const int SearchQueryMaxLength = 50;

    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly ILogger<SearchServerListViewModelAnalytics> _logger;

    public SearchServerListViewModelAnalytics(
        ILogger<SearchServerListViewModelAnalytics> logger,
        IBridaLiaAnalytics bridaLiaAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _logger = logger;
    }

    public void SendConnectAnalytics(IConnectionTarget connectionTarget, bool isSearchEmpty)
    {
        string? analyticsValue = null;
        var analyticsForm = string.Empty;
        // In a type switch the first matching case wins, so where a case sits decides the form for
        // any target that matches several patterns.
        switch (connectionTarget)
        {
            case MeshnetDeviceModel:
                analyticsForm = "search_meshnet";
                break;
            case DedicatedIpServer:
                analyticsForm = "search_dip";
                break;
            case DedicatedServer:
                analyticsForm = "search_dedicated_server";
                break;
            case FastestCity:
                analyticsForm = "search_country";
                analyticsValue = "fastest";
                break;
            case Country:
                analyticsForm = "search_country";
                analyticsValue = "country";
                break;
            case City:
                analyticsForm = "search_country";
                analyticsValue = "city";
                break;
            // A group other than the three that GetFormReference maps makes it throw
            // ArgumentException, which escapes this method instead of reaching the warning path
            // below.
            case SpecialityFastestCity sfc:
                analyticsForm = GetFormReference(sfc.Group);
                analyticsValue = "fastest";
                break;
            case SpecialityFastestCountry sfco:
                analyticsForm = GetFormReference(sfco.Group);
                analyticsValue = "fastest";
                break;
            case SpecialityCountry spec:
                analyticsForm = GetFormReference(spec.Group);
                analyticsValue = "country";
                break;
            case SpecialityCity specc:
                analyticsForm = GetFormReference(specc.Group);
                analyticsValue = "city";
                break;
        }

        // Reached with an empty form when the target is null or of a type not listed above.
        if (string.IsNullOrEmpty(analyticsForm))
        {
            _logger.LogWarning("Connection target doesn't have analytics implemented on connect.");
            return;
        }

        // An empty search sends "connect"; a non-empty search sends "connect_search_submitted"
        // with the same form and value.
        var buttonName = isSearchEmpty ? "connect" : "connect_search_submitted";

        _bridaLiaAnalytics.ButtonClicked(analyticsForm, buttonName, analyticsValue);
    }

    public void SendSearchSubmittedAnalytics(string searchQuery)
    {
        // A null or empty query sends no event at all.
        if (string.IsNullOrEmpty(searchQuery))
        {
            return;
        }

        _bridaLiaAnalytics.ButtonClicked("search", "search_submitted",
            searchQuery[..Math.Min(searchQuery.Length, SearchQueryMaxLength)]);
    }

    private static string GetFormReference(ServerGroup group)
    {
        return group switch
        {
            ServerGroup.DoubleVpn => "search_double_vpn",
            ServerGroup.OnionOverVpn => "search_onion_over_vpn",
            ServerGroup.Obfuscated => "search_obfuscated",
            _ => throw new ArgumentException($"Can't resolve analytic for server group {group}.")
        };
    }
}
