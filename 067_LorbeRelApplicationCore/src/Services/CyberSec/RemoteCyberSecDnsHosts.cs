/*
 * Fetches the cybersec DNS hosts from the hosts provider with a token that cancels after 60
 * seconds, and saves them to settings only when the list is non-empty.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.CyberSec;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.CyberSec
{
    public class RemoteCyberSecDnsHosts : IRemoteCyberSecDnsHosts
    {
        private readonly ICyberSecHostsProvider _cyberSecHostsProvider;
        private readonly IAppSettingsManager _settingsManager;

        public RemoteCyberSecDnsHosts(ICyberSecHostsProvider cyberSecHostsProvider, IAppSettingsManager settingsManager)
        {
            _cyberSecHostsProvider = cyberSecHostsProvider;
            _settingsManager = settingsManager;
        }

        public async Task<IReadOnlyList<string>> Addresses()
        {
            using (var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(60)))
            {
                try
                {
                    var hosts = await _cyberSecHostsProvider.GetCyberSecHosts(cancellationSource.Token);
                    var hostList = hosts.ToArray();

                    // For an empty result the method falls through and returns an empty array.
                    // Nothing is saved in that case, so the hosts already in settings are left
                    // untouched.
                    if (hostList.Any())
                    {
                        _settingsManager.Save(d => d.CyberSecHosts = hostList.ToArray());
                        return hostList.ToArray();
                    }
                }
                catch (OperationCanceledException ex)
                {
                    // A timeout becomes a LorbeRelCoreException carrying
                    // Exceptions.ConnectionTimeout. Other exceptions propagate as they are, and
                    // FallbackCyberSecDnsHosts catches both kinds and moves on to its fallback
                    // provider.
                    throw new LorbeRelCoreException(Exceptions.ConnectionTimeout, ex);
                }
            }

            return Array.Empty<string>();
        }
    }
}
