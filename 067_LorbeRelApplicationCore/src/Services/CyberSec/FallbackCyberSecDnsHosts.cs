/*
 * Gets cybersec DNS hosts from the remote source and turns to a fallback provider only when the
 * remote step throws. Every remote exception is logged and swallowed so that the fallback runs. A
 * fallback result is saved to settings as a list and returned as an array. A fallback timeout is
 * rethrown as a LorbeRelCoreException, which is the type CyberSecDnsHosts catches to use its
 * built-in hosts.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.CyberSec;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.CyberSec
{
    public class FallbackCyberSecDnsHosts : ICyberSecDnsHostsWithFallback
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IRemoteCyberSecDnsHosts _remoteDnsHosts;
        private readonly IFallbackCyberSecHostsProvider _fallbackDnsHostsProvider;
        private readonly IAppSettingsManager _settingsManager;

        public FallbackCyberSecDnsHosts(
            IRemoteCyberSecDnsHosts remoteDnsHosts,
            IFallbackCyberSecHostsProvider fallbackDnsHostsProvider,
            IAppSettingsManager settingsManager)
        {
            _remoteDnsHosts = remoteDnsHosts;
            _fallbackDnsHostsProvider = fallbackDnsHostsProvider;
            _settingsManager = settingsManager;
        }

        public async Task<IReadOnlyList<string>> Addresses()
        {
            try
            {
                // An empty remote list does not throw. It is returned as is, and the fallback
                // provider is not asked.
                return await _remoteDnsHosts.Addresses();
            }
            catch (Exception e)
            {
                _log.Error("Failed to update cybersec hosts", e);
            }

            // The fallback provider gets a token that cancels after 60 seconds. The using block
            // disposes the token source on every path, including the rethrow.
            using (var token = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                try
                {
                    var hosts = await _fallbackDnsHostsProvider.GetCyberSecHosts(token.Token);
                    var hostList = hosts.ToArray();
                    _settingsManager.Save(d => d.CyberSecHosts = hostList.ToList());
                    return hostList;
                }
                catch (OperationCanceledException ex)
                {
                    // Only cancellation is wrapped. Any other exception from the fallback provider
                    // propagates unchanged.
                    _log.Error("Failed to update cybersec hosts", ex);
                    throw new LorbeRelCoreException(Exceptions.TimeoutOccurredGettingFallbackDnsHosts, ex);
                }
            }
        }
    }
}
