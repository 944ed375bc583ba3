/*
 * Writes the current ISP name and ASN into the analytics context, but only while the VPN status
 * reports Disconnected. Both public overloads share the same gate and the same SetContext step.
 * One awaits the IP provider for fresh insight data, and the other takes data the caller already
 * holds. When the VPN is in any other state, nothing is written and the context keeps whatever
 * values it had before.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Vpn;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers
{
    public class IspInformationContextSetter : IIspInformationContextSetter
    {
        private readonly IIpProvider _ipProvider;
        private readonly IBridaLiaContext _analyticsAppContext;
        private readonly IVpnConnection _vpnConnection;

        public IspInformationContextSetter(
            IIpProvider ipProvider,
            IBridaLiaContext analyticsAppContext,
            IVpnConnection vpnConnection)
        {
            _ipProvider = ipProvider;
            _analyticsAppContext = analyticsAppContext;
            _vpnConnection = vpnConnection;
        }

        public async Task TrySettingIspInformation()
        {
            // Checking the state first means the IP provider is not called at all when the VPN is
            // not disconnected.
            if (IsDisconnected())
            {
                SetContext(await _ipProvider.GetIpInsightsInformation(CancellationToken.None));
            }
        }

        public void TrySettingIspInformation(IpInsightsInformation ipInsightsInformation)
        {
            if (IsDisconnected())
            {
                SetContext(ipInsightsInformation);
            }
        }

        private void SetContext(IpInsightsInformation isp)
        {
            _analyticsAppContext.CurrentStateIsp(isp.IspName);
            _analyticsAppContext.CurrentStateIspAsn(isp.IspAsn);
        }

        private bool IsDisconnected()
        {
            return _vpnConnection.Status.State == VpnState.Disconnected;
        }
    }
}
