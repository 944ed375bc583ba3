/*
 * Reads the custom DNS host list from a settings scope that is keyed and prefixed "CustomDns".
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Interfaces.Settings;
using ISettings = BrareVan.Infrastructure.Settings.ISettings;

namespace LorbeRel.Application.UIServices.Settings;

public class CustomDnsHosts : ICustomDnsHosts, IDnsHosts
{
    private readonly ISettings _settings;

    public CustomDnsHosts(ISettings settings)
    {
        _settings = settings.Create((SettingsKey)"CustomDns", new SettingsPrefix("CustomDns"));
    }

    /// <summary>
    /// A missing or null "Hosts" value yields an empty array, so callers never receive null.
    /// </summary>
    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false) => await _settings.Get<string[]>("Hosts") ?? Array.Empty<string>();
}
