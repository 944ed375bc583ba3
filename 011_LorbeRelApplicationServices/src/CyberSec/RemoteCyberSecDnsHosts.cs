/*
 * Asks the hosts provider for CyberSec DNS hosts, giving up after 60 seconds. A non-empty list is
 * saved to settings and returned. An empty list is returned without touching the stored hosts, and
 * a cancellation becomes a LorbeRelCoreException with the connection-timeout message.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using ICyberSecHostsProvider = LorbeRel.Core.Interfaces.CyberSec.ICyberSecHostsProvider;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;
using IRemoteCyberSecDnsHosts = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.IRemoteCyberSecDnsHosts;

namespace LorbeRel.Application.Services.CyberSec;

public class RemoteCyberSecDnsHosts : IRemoteCyberSecDnsHosts
{
    private readonly ICyberSecHostsProvider _cyberSecHostsProvider;
    private readonly IAppSettingsManager _settingsManager;

    public RemoteCyberSecDnsHosts(ICyberSecHostsProvider cyberSecHostsProvider,
        IAppSettingsManager settingsManager)
    {
        _cyberSecHostsProvider = cyberSecHostsProvider;
        _settingsManager = settingsManager;
    }

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        using var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        try
        {
            var hostList = await _cyberSecHostsProvider.GetCyberSecHosts(cancellationSource.Token);
            // Returning early keeps the previously cached hosts instead of overwriting them with
            // nothing.
            if (hostList.Length == 0)
            {
                return Array.Empty<string>();
            }

            _settingsManager.Save(d => d.CyberSecHosts = hostList);
            return hostList;
        }
        catch (OperationCanceledException ex)
        {
            // Only cancellation is wrapped here; other provider errors propagate unchanged to the
            // caller.
            throw new LorbeRelCoreException(Translations.ConnectionTimeout, ex);
        }
    }
}
