using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionUrlProvider : IThreatProtectionUrlProvider
    {
        private readonly IEnvironmentFacade _environmentFacade;
        private readonly IResiliencyUrlGeneric _resilencyUrls;

        public ThreatProtectionUrlProvider(IEnvironmentFacade environmentFacade, IResiliencyUrlGeneric resiliencyUrls)
        {
            _environmentFacade = environmentFacade;
            _resilencyUrls = resiliencyUrls;
        }

        public async Task<string> GetMonitoringUrl()
        {
            // The Url member is awaited on every call, so each call uses whatever host the
            // resiliency source currently provides.
            return $"https://tp.{await _resilencyUrls.Url}";
        }
    }
}
