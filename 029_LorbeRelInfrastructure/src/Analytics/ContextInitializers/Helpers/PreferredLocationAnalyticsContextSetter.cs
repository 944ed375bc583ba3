/*
 * Copies the user's server preference into the injected BridaLia context. An automatic choice sets
 * the preference to Auto and clears group, country and city. A manual choice sets it to Manual,
 * then sets or clears group, country and city separately. Every call except one with an unmapped
 * group leaves all four values set or cleared to match its inputs, with nothing left over from an
 * earlier call.
 */
using Microsoft.Extensions.Logging;
using moose.bridalia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Models.Servers;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

public sealed class PreferredLocationAnalyticsContextSetter : IPreferredLocationAnalyticsContextSetter
{
    private readonly IBridaLiaContext _appContext;
    private readonly ILogger<PreferredLocationAnalyticsContextSetter> _logger;

    public PreferredLocationAnalyticsContextSetter(IBridaLiaContext appContext,
        ILogger<PreferredLocationAnalyticsContextSetter> logger)
    {
        _appContext = appContext;
        _logger = logger;
    }

    public void SetAnalyticsContext(bool isAutomaticServer, ServerGroup? serverGroup, string? countryCode, string? cityName)
    {
        // Auto ignores serverGroup, countryCode and cityName entirely, and the early return keeps
        // the manual branch from writing them back.
        if (isAutomaticServer)
        {
            _appContext.SetUserPreferencesConnectionPreference(BridaliaConnectionPreference.Auto);
            _appContext.UnsetUserPreferencesServerGroup();
            _appContext.UnsetUserPreferencesServerCountry();
            _appContext.UnsetUserPreferencesServerCity();
            return;
        }

        _appContext.SetUserPreferencesConnectionPreference(BridaliaConnectionPreference.Manual);
        SetUserPreferencesServerGroupContext(serverGroup);
        // Null clears the stored value instead of keeping the old one, so a manual call with
        // countryCode null after one with a country removes that country.
        if (countryCode is null)
        {
            _appContext.UnsetUserPreferencesServerCountry();
        }
        else
        {
            _appContext.SetUserPreferencesServerCountry(countryCode);
        }

        if (cityName is null)
        {
            _appContext.UnsetUserPreferencesServerCity();
        }
        else
        {
            _appContext.SetUserPreferencesServerCity(cityName);
        }
    }

    /// <summary>
    /// Maps the core ServerGroup enum to the BridaLia enum case by case, and a null group clears
    /// the stored group.
    /// </summary>
    private void SetUserPreferencesServerGroupContext(ServerGroup? serverGroup)
    {
        if (serverGroup.HasValue)
        {
            switch (serverGroup.Value)
            {
                case ServerGroup.P2P:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.P2P);
                    break;
                case ServerGroup.Africa_The_Middle_East_And_India:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.AfricaMiddleEastAndIndia);
                    break;
                case ServerGroup.Asia_Pacific:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.AsiaPacific);
                    break;
                case ServerGroup.Standard_VPN_servers:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.StandardVpnServers);
                    break;
                case ServerGroup.Dedicated_IP:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.DedicatedIp);
                    break;
                case ServerGroup.Double_VPN:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.DoubleVpn);
                    break;
                case ServerGroup.Europe:
                    _appContext.SetUserPreferencesServerGroup(BridaliaServerGroup.Europe);
                    break;
                // For a group with no mapping, only a warning is logged, and the previously stored
                // group is neither replaced nor cleared.
                default:
                    _logger.LogWarning($"Setting serverGroup {serverGroup} as user preferrence " +
                                             $"in analytics context is not implemented.");
                    break;
            }
        }
        else
        {
            _appContext.UnsetUserPreferencesServerGroup();
        }
    }
}
