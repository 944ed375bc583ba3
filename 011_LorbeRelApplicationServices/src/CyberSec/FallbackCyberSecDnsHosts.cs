/*
 * Fetches CyberSec DNS hosts from the remote source and, if that throws anything, falls back to a
 * second provider. Hosts obtained from the fallback are saved to settings before they are
 * returned. Only a timeout in the fallback is turned into a LorbeRelCoreException with a
 * translated message; other fallback errors propagate unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Resources.Properties;
using ICyberSecDnsHostsWithFallback = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecDnsHostsWithFallback;
using IFallbackCyberSecHostsProvider = LorbeRel.Core.Interfaces.Settings.IFallbackCyberSecHostsProvider;
using IRemoteCyberSecDnsHosts = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.IRemoteCyberSecDnsHosts;

namespace LorbeRel.Application.Services.CyberSec;

public class FallbackCyberSecDnsHosts : ICyberSecDnsHostsWithFallback
{
    private readonly IRemoteCyberSecDnsHosts _remoteDnsHosts;
    private readonly IFallbackCyberSecHostsProvider _fallbackDnsHostsProvider;
    private readonly IAppSettingsManager _settingsManager;
    private readonly ILogger _log;

    public FallbackCyberSecDnsHosts(IRemoteCyberSecDnsHosts remoteDnsHosts,
        IFallbackCyberSecHostsProvider fallbackDnsHostsProvider,
        IAppSettingsManager settingsManager,
        ILogger<FallbackCyberSecDnsHosts> log)
    {
        _remoteDnsHosts = remoteDnsHosts;
        _fallbackDnsHostsProvider = fallbackDnsHostsProvider;
        _settingsManager = settingsManager;
        _log = log;
    }

    public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
    {
        try
        {
            // An empty list from the remote source is not an exception, so it is returned as it is
            // and the fallback is not tried.
            return await _remoteDnsHosts.Addresses();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to update cybersec hosts");
            // The fallback gets its own 60-second budget. Example: if the remote source times out
            // after 60 s and the fallback also runs out, the caller waits about 120 s before the
            // exception arrives.
            using var token = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            try
            {
                var hosts = await _fallbackDnsHostsProvider.GetCyberSecHosts(token.Token);
                // Fallback hosts are cached the same way as a remote success, so CyberSecDnsHosts
                // can later serve them from settings.
                _settingsManager.Save(d => d.CyberSecHosts = hosts);
                return hosts;
            }
            catch (OperationCanceledException fallbackEx)
            {
                // Only cancellation is translated here; any other fallback exception leaves the
                // method unwrapped.
                _log.LogError(fallbackEx, "Failed to update cybersec hosts");
                throw new LorbeRelCoreException(Translations.TimeoutOccurredGettingFallbackDnsHosts, fallbackEx);
            }
        }
    }
}
