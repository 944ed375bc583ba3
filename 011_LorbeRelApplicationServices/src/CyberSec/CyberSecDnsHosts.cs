/*
 * Returns the CyberSec DNS host list, preferring hosts already cached in settings. When none are
 * cached, it asks the fallback-capable source, which also stores the result. If that source throws
 * a LorbeRelCoreException, it returns two built-in resource hosts instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Resources.Properties;
using ICyberSecDnsHostsWithFallback = BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec.ICyberSecDnsHostsWithFallback;

namespace LorbeRel.Application.Services.CyberSec
{
    public class CyberSecDnsHosts : ICyberSecDnsHosts
    {
        private readonly IAppSettingsManager _settingsManager;
        private readonly ICyberSecDnsHostsWithFallback _cyberSecDnsHostsWithFallback;

        public CyberSecDnsHosts(
            IAppSettingsManager settingsManager,
            ICyberSecDnsHostsWithFallback cyberSecDnsHostsWithFallback)
        {
            _settingsManager = settingsManager;
            _cyberSecDnsHostsWithFallback = cyberSecDnsHostsWithFallback;
        }

        public async Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false)
        {
            var hosts = _settingsManager.Get().CyberSecHosts;

            // Only an empty cached array triggers a load. A non-empty array is returned as it is,
            // however old it may be.
            if (hosts.Length > 0)
            {
                return hosts;
            }

            try
            {
                return await LoadHosts();
            }
            catch (LorbeRelCoreException)
            {
                // Only LorbeRelCoreException is caught here, such as the timeout that the fallback
                // chain raises; other exceptions reach the caller. The built-in pair is not saved,
                // so the next call tries to load again.
                return new[] { ConstResources.DnsHost1, ConstResources.DnsHost2 };
            }
        }

        public async Task<IReadOnlyList<string>> LoadHosts()
        {
            var dnsHosts = await _cyberSecDnsHostsWithFallback.Addresses();

            // ToArray stores an array snapshot, so the next Addresses call is answered from
            // settings without another lookup.
            _settingsManager.Save(d => d.CyberSecHosts = dnsHosts.ToArray());

            return dnsHosts;
        }
    }
}
