/*
 * Builds a server's display name with its location translated, but only when the location-name
 * translation flag is on and metadata is present. P2P servers keep their Core name, with only a
 * leading country translated. Other servers need a number and are rebuilt as "<country> #n", with
 * the entry country added for Double servers and a dedicated label for Dedicated ones. Any case
 * the code cannot rebuild returns the Core name unchanged.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Localization;

public sealed class ServerDisplayNameFormatter : IServerDisplayNameFormatter
{
    private const string DoubleVpnSeparator = " - ";

    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    /// <summary>
    /// Read from CurrentValue on each call, so a changed flag takes effect on the next Format
    /// without a restart.
    /// </summary>
    private bool IsLocationNameTranslationEnabled => _connectionFeatureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    public ServerDisplayNameFormatter(ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig)
    {
        _locationNameTranslator = locationNameTranslator;
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    public string Format(ServerDescription server)
    {
        var serverName = server?.ServerConnectRelatedInfo?.Name ?? string.Empty;
        var metaData = server?.MetaData;

        if (!IsLocationNameTranslationEnabled || metaData is null)
        {
            return serverName;
        }

        // P2P is checked before the number, so P2P names are translated even without a server
        // number, and P2P wins over the Double and Dedicated categories.
        if (metaData.Categories.Contains(ServerGroup.P2P))
        {
            return TranslateLeadingCountry(serverName, metaData);
        }

        if (server?.ServerConnectRelatedInfo?.Number is not { } serverNumber)
        {
            return serverName;
        }

        var country = _locationNameTranslator.Country(metaData.CountryCode, metaData.CountryName);

        // Double wins over Dedicated; without an entry country code the Core name is kept.
        if (metaData.Categories.Contains(ServerGroup.Double))
        {
            return string.IsNullOrEmpty(metaData.EntryCountryCode)
                ? serverName
                : $"{EntryCountry(metaData.EntryCountryCode, serverName)}{DoubleVpnSeparator}{country} #{serverNumber}";
        }

        if (metaData.Categories.Contains(ServerGroup.Dedicated))
        {
            return $"{country} {TranslationKeys.DEDICATED_SERVER.GetEnumValue()} #{serverNumber}";
        }

        return $"{country} #{serverNumber}";
    }
#pragma warning disable CA1867
    // P2P names from Core embed the country at the start; translate only an ordinal case-insensitive
    // match, otherwise characters like İ change length and corrupt the remainder of the name.
    private string TranslateLeadingCountry(string serverName, MetaData metaData)
    {
        var countryName = metaData.CountryName;
        // The character after the prefix must not be a letter, so country "Niger" is not taken as
        // the prefix of "Nigeria #1", which is returned unchanged.
        var hasCountryPrefix = countryName.Length > 0
                               && serverName.StartsWith(countryName, StringComparison.OrdinalIgnoreCase)
                               && (serverName.Length == countryName.Length
                                   || !char.IsLetter(serverName[countryName.Length]));

        if (!hasCountryPrefix)
        {
            return serverName;
        }

        // The rest of the name is cut at the English name's length, which lines up exactly because
        // the match was ordinal.
        return _locationNameTranslator.Country(metaData.CountryCode, countryName)
               + serverName.Substring(countryName.Length);
    }
#pragma warning restore CA1867

    private string EntryCountry(string entryCountryCode, string serverName)
    {
        // Double-VPN names arrive as "<entry country> - <exit country>" and are rebuilt in English,
        // so the entry country is re-read from the English prefix.
        var separatorIndex = serverName.IndexOf(DoubleVpnSeparator, StringComparison.Ordinal);

        // Example: "Iceland - Canada" has the separator at index 7, so "Iceland" becomes the
        // fallback; with no separator at a positive index, the entry code itself is the fallback.
        var englishEntryCountryName = separatorIndex > 0
#pragma warning disable CA1867
            ? serverName.Substring(0, separatorIndex)
#pragma warning restore CA1867
            : entryCountryCode;

        return _locationNameTranslator.Country(entryCountryCode, englishEntryCountryName);
    }
}
