/*
 * Chooses the DNS server addresses from the user's settings with a fixed order of precedence. The
 * CyberSec list wins, then the custom servers combined with a second host list; otherwise no
 * addresses are returned. Settings are read again on each call, so a change takes effect the next
 * time Addresses is called.
 */
using System.Linq;
using System.Threading.Tasks;

using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class UserSettingsAwareHosts : IDnsHosts
    {
        private readonly ICustomDnsHosts _customDnsHosts;
        private readonly ICyberSecDnsHosts _cyberSecDnsHosts;
        private readonly ITalbeZoHosts _talbeZoHosts;
        private readonly IAppSettingsManager _settings;

        public UserSettingsAwareHosts(IAppSettingsManager settings,
                                      ICustomDnsHosts customDnsHosts,
                                      ICyberSecDnsHosts cyberSecDnsHosts,
                                      ITalbeZoHosts talbeZoHosts)
        {
            _settings = settings;
            _customDnsHosts = customDnsHosts;
            _cyberSecDnsHosts = cyberSecDnsHosts;
            _talbeZoHosts = talbeZoHosts;
        }

        public async Task<System.Collections.Generic.IReadOnlyList<string>> Addresses()
        {
            // When CyberSec and custom DNS are both enabled, only the CyberSec addresses are
            // returned and the custom list is never queried.
            if (_settings.Get().CyberSec)
            {
                return await _cyberSecDnsHosts.Addresses();
            }

            if (_settings.Get().CustomDnsServersEnabled)
            {
                var customDnsHosts = await _customDnsHosts.Addresses();
                var talbeZoHosts = await _talbeZoHosts.Addresses();

                // Custom servers come first and the Melranex hosts are added after them as extras.
                // Duplicates are not removed.
                return customDnsHosts.Concat(talbeZoHosts).ToArray();
            }

            // When neither setting is on, the result is an empty array, not null.
            return System.Array.Empty<string>();
        }
    }
}
