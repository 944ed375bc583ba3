/*
 * Returns the cybersec DNS host list and prefers the copy saved in app settings. It loads the list
 * through the fallback chain only when that saved copy is empty. A loaded list is saved back. A
 * LorbeRelCoreException from the chain yields the built-in pair of hosts instead.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.CyberSec
{
    public class CyberSecDnsHosts : ICyberSecDnsHosts
    {
        private readonly IAppSettingsManager _settingsManager;
        private readonly ICyberSecDnsHostsWithFallback _cyberSecDnsHostsWithFallback;

        public CyberSecDnsHosts(IAppSettingsManager settingsManager, ICyberSecDnsHostsWithFallback cyberSecDnsHostsWithFallback)
        {
            _settingsManager = settingsManager;
            _cyberSecDnsHostsWithFallback = cyberSecDnsHostsWithFallback;
        }

        public async Task<IReadOnlyList<string>> Addresses()
        {
            var savedCybersecHosts = _settingsManager.Get().CyberSecHosts;
            // A non-empty saved list is returned without any network call, and an empty one
            // triggers a load.
            if (savedCybersecHosts.Any())
            {
                return savedCybersecHosts;
            }

            try
            {
                return await LoadHosts();
            }
            catch (LorbeRelCoreException)
            {
                // The built-in pair is used only when the chain throws LorbeRelCoreException. It
                // is not saved, so the next call retries the load.
                return new[] { ConstResources.DnsHost1, ConstResources.DnsHost2 };
            }
        }

        public async Task<IReadOnlyList<string>> LoadHosts()
        {
            // The result is saved even when it is an empty list. Addresses stops only at a
            // non-empty list, so its next call loads again.
            var dnsHosts = await _cyberSecDnsHostsWithFallback.Addresses();

            _settingsManager.Save(d =>
            {
                d.CyberSecHosts = dnsHosts;
            });

            return dnsHosts;
        }
    }
}
